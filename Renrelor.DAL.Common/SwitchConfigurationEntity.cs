using static Renrelor.DAL.Common.Enums;
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Data contract for one monitored switch: its connection settings, state flags and position.
    /// </summary>
    [DataContract]
    public class SwitchConfigurationEntity : Entity
    {
        #region Fields

        private int m_nID = default(int);
        private string m_IP;
        private string m_Description;
        private string m_UserName;
        private string m_Password;
        private int m_Port = default(int);
        private string m_Vendor;
        private string m_Type;
        private bool m_IsEnable = default(bool);
        private SwitchCommunicationMethod m_CommunicationMethod;
        private DateTime m_LastActivity = default(DateTime);
        private double? m_PointX = null;
        private double? m_PointY = null;
        private bool m_IsCheckLink = default(bool);
        private bool m_HasPortException = default(bool);
        /// <summary>
        /// Starts true, unlike the other flags, so a new entity does not count as an exception
        /// through an invalid license before the value is set.
        /// </summary>
        private bool m_IsLicenseValid = true;
        private bool m_IsOffline = default(bool);
        #endregion

        /// <summary>
        /// Sets the entity type; all other fields keep their initializer values until the
        /// properties are assigned.
        /// </summary>
        public SwitchConfigurationEntity()
        {
            m_EntityType = Enums.EntityTypes.SwitchConfiguration;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the entity ID.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }

        /// <summary>
        /// Gets or sets the IP value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string IP
        {
            get { return m_IP; }
            set { m_IP = value; }
        }

        /// <summary>
        /// Gets or sets the description value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// Gets or sets the user name value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        /// <summary>
        /// Gets or sets the password value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Password
        {
            // Serialized as plain text together with the rest of the contract.
            get { return m_Password; }
            set { m_Password = value; }
        }

        /// <summary>
        /// Gets or sets the port value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        /// <summary>
        /// Gets or sets the vendor value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Vendor
        {
            get { return m_Vendor; }
            set { m_Vendor = value; }
        }

        /// <summary>
        /// Gets or sets the Type value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        /// <summary>
        /// Gets or sets the flag to determine that this switch is enalbed or disabled.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsEnable
        {
            get { return m_IsEnable; }
            set { m_IsEnable = value; }
        }

        /// <summary>
        /// Gets or sets the Communication Method type.
        /// </summary>
        [DataMember(IsRequired = true)]
        public SwitchCommunicationMethod CommunicationMethod
        {
            get { return m_CommunicationMethod; }
            set { m_CommunicationMethod = value; }
        }

        /// <summary>
        /// Gets or sets the last activity.
        /// </summary>
        [DataMember(IsRequired = true)]
        public DateTime LastActivity
        {
            get { return m_LastActivity; }
            set { m_LastActivity = value; }
        }

        /// <summary>
        /// Gets or sets the point X value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public double? PointX
        {
            get { return m_PointX; }
            set { m_PointX = value; }
        }

        /// <summary>
        /// Gets or sets the point Y value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public double? PointY
        {
            get { return m_PointY; }
            set { m_PointY = value; }
        }

        /// <summary>
        /// Is check link
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsCheckLink
        {
            get { return m_IsCheckLink; }
            set { m_IsCheckLink = value; }
        }

        /// <summary>
        /// Gets or sets the flag that the Port Exception List is not empty.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool HasPortException
        {
            get { return m_HasPortException; }
            set { m_HasPortException = value; }
        }

        /// <summary>
        /// Gets or sets the License Valid flag.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsLicenseValid
        {
            get { return m_IsLicenseValid; }
            set { m_IsLicenseValid = value; }
        }

        /// <summary>
        /// Gets or sets the IsOffline property.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsOffline
        {
            get { return m_IsOffline; }
            set { m_IsOffline = value; }
        }

        /// <summary>
        /// Checks the item has an exception.
        /// </summary>
        public bool HasException
        {
            get { return this.m_HasPortException || !this.m_IsLicenseValid; }
        }

        #endregion

        public override string ToString()
        {
            return String.Concat("SwitchConfiguration;", m_nID, ";", m_IP, ";", m_Description);
        }

        /// <summary>
        /// Boxed as long, the same as the other entities.
        /// </summary>
        public override Object GetEntityKey()
        {
            return (long)m_nID;
        }        

    }
}
