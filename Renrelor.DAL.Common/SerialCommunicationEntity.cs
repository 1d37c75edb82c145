using static Renrelor.DAL.Common.Enums;
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Data contract for a serial link's port settings. Parity and flow control are stored as bare
    /// ints, and the stop bit count is a double so it can hold a value like 1.5.
    /// </summary>
    [DataContract]
    public class SerialCommunicationEntity : Entity
    {
        #region Fields

        private int m_nID = default(int);
        private string m_Description;
        private string m_UserName;
        private string m_Password;
        private string m_ComPort;
        private int m_BoundRate;
        private int m_DataBit;
        private int m_Parity;
        private double m_StopBit;
        private int m_FlowControl;
        private bool m_IsEnable = default(bool);
        private CommunicationTypes m_ProtocolType;

        #endregion

        public SerialCommunicationEntity()
        {
            m_EntityType = Enums.EntityTypes.SerialCommunication;
        }

        /// <summary>
        /// Leaves ID at 0; the entity type comes from the parameterless constructor. The boundRate value is stored
        /// unchanged, with no range check on it or on any other argument.
        /// </summary>
        public SerialCommunicationEntity(string description, string userName, string password, string comPort, 
                                    int boundRate, int dataBit, int parity, double stopBit, int flowControl, 
                                    CommunicationTypes protocolType, bool isEnable) : this()
        {
            m_Description = description;
            m_UserName = userName;
            m_Password = password;
            m_ComPort = comPort;
            m_BoundRate = boundRate;
            m_DataBit = dataBit;
            m_Parity = parity;
            m_StopBit = stopBit;
            m_FlowControl = flowControl;
            m_ProtocolType = protocolType;
            m_IsEnable = isEnable;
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
        /// Gets or sets the com port.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string ComPort
        {
            get { return m_ComPort; }
            set { m_ComPort = value; }
        }

        /// <summary>
        /// Gets or sets the Bound rate.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int BoundRate
        {
            get { return m_BoundRate; }
            set { m_BoundRate = value; }
        }

        /// <summary>
        /// Gets or sets the data bit.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int DataBit
        {
            get { return m_DataBit; }
            set { m_DataBit = value; }
        }

        /// <summary>
        /// Gets or sets the parity.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int Parity
        {
            get { return m_Parity; }
            set { m_Parity = value; }
        }

        /// <summary>
        /// Gets or sets the stop bit.
        /// </summary>
        [DataMember(IsRequired = true)]
        public double StopBit
        {
            get { return m_StopBit; }
            set { m_StopBit = value; }
        }

        /// <summary>
        /// Gets or sets the flow control.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int FlowControl
        {
            get { return m_FlowControl; }
            set { m_FlowControl = value; }
        }

        /// <summary>
        /// Gets or sets the flag to determine that this serial communication is enalbed or disabled.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsEnable
        {
            get { return m_IsEnable; }
            set { m_IsEnable = value; }
        }

        [DataMember(IsRequired = true)]
        public CommunicationTypes ProtocolType
        {
            get { return m_ProtocolType; }
            set { m_ProtocolType = value; }
        }

        #endregion

        public override string ToString()
        {
            // Produces, for example, "SerialCommunication;2;Line A" for ID 2.
            return String.Concat("SerialCommunication;", m_nID, ";", m_Description);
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
