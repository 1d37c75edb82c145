using static Renrelor.DAL.Common.Enums;
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Data contract for a TCP communication link, with its NGS configuration carried inline.
    /// </summary>
    [DataContract]
    public class TCPCommunicationEntity : Entity
    {
        #region Fields

        private int m_nID = default(int);
        private string m_HostName;
        private string m_Description;
        private string m_UserName;
        private string m_Password;        
        private int m_Port;
        private CommunicationTypes m_ProtocolType;
        private bool m_IsEnable = default(bool);
        private bool m_IsKeepAliveEnable;
        private NGSConfigurationEntity m_NGS;
               
        #endregion

        public TCPCommunicationEntity()
        {
            m_EntityType = Enums.EntityTypes.TCPCommunication;
        }

        /// <summary>
        /// Leaves ID at 0; the entity type comes from the parameterless constructor.
        /// </summary>
        public TCPCommunicationEntity(string hostname, string description, string userName, string password, int port, CommunicationTypes protocolType, bool isEnable, bool isKeepAliveEnable, NGSConfigurationEntity ngs) : this()
        {
            m_HostName = hostname;
            m_Description = description;
            m_UserName = userName;
            m_Password = password;            
            m_Port = port;
            m_ProtocolType = protocolType;
            m_IsEnable = isEnable;
            m_IsKeepAliveEnable = isKeepAliveEnable;
            m_NGS = ngs;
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
        /// Gets or sets the host name value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string HostName
        {
            get { return m_HostName; }
            set { m_HostName = value; }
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

        [DataMember(IsRequired = true)]
        public CommunicationTypes ProtocolType
        {
            get { return m_ProtocolType; }
            set { m_ProtocolType = value; }
        }

        /// <summary>
        /// Gets or sets the flag to determine that this tcp communication is enalbed or disabled.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsEnable
        {
            get { return m_IsEnable; }
            set { m_IsEnable = value; }
        }

        /// <summary>
        /// Gets or sets the flag to determine that Keep alive is enalbed or disabled.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsKeepAliveEnable
        {
            get { return m_IsKeepAliveEnable; }
            set { m_IsKeepAliveEnable = value; }
        }
        
        /// <summary>
        /// Required member, but the value may be null. A null is serialized as null and NGS is not
        /// created here.
        /// </summary>
        [DataMember(IsRequired = true)]
        public NGSConfigurationEntity NGS
        {
            get { return m_NGS; }
            set { m_NGS = value; }
        }

        #endregion

        public override string ToString()
        {
            // Produces, for example, "TCPCommunication;4;host1;Main" for ID 4.
            return String.Concat("TCPCommunication;", m_nID, ";", m_HostName, ";", m_Description);
        }

        /// <summary>
        /// The int ID is boxed as a long for key comparisons.
        /// </summary>
        public override Object GetEntityKey()
        {
            return (long)m_nID;
        }        

    }
}
