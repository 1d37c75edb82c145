using static Renrelor.DAL.Common.Enums;
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Data contract for one switch port: its current link, port and MAC state next to a reference
    /// copy, so the service and clients can tell which ports differ from the reference.
    /// </summary>
    [DataContract]
    public class SwitchMACEntity : Entity
    {
        #region Fields

        private int m_nID = default(int);
        private int m_nSwitchId = default(int);
        private int m_Port = default(int);        
        private bool m_CurrentLinkStatus = default(bool);
        private bool m_RefLinkStatus = default(bool);
        private bool m_CurrentPortStatus = default(bool);
        private bool m_RefPortStatus = default(bool);
        private string m_PortName;
        private string m_CurrentMAC;
        private string m_RefMAC;        
        private double? m_PointX = null;
        private double? m_PointY = null;        

        #endregion

        /// <summary>
        /// Sets the entity type; the parameterized one below calls this one first.
        /// </summary>
        public SwitchMACEntity()
        {
            m_EntityType = Enums.EntityTypes.SwitchMAC;
        }

        /// <summary>
        /// Does not set ID, PointX or PointY. ID stays 0 until
        /// assigned, so GetEntityKey returns 0 for every entity built this way until then.
        /// </summary>
        public SwitchMACEntity(int switchId, int port, bool currentLinkStatus, bool refLinkStatus, bool currentPortStatus, bool refPortStatus, string portName, string currentMAC, string refMAC) : this()
        {
            m_nSwitchId = switchId;
            m_Port = port;
            m_CurrentLinkStatus = currentLinkStatus;
            m_RefLinkStatus = refLinkStatus;
            m_CurrentPortStatus = currentPortStatus;
            m_RefPortStatus = refPortStatus;
            m_PortName = portName;
            m_CurrentMAC = currentMAC;
            m_RefMAC = refMAC;            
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
        /// Gets or sets the SwitchId value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int SwitchId
        {
            get { return m_nSwitchId; }
            set { m_nSwitchId = value; }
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
        /// Gets or sets the Current Link Status value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool CurrentLinkStatus
        {
            get { return m_CurrentLinkStatus; }
            set { m_CurrentLinkStatus = value; }
        }

        /// <summary>
        /// Gets or sets the Reference Link Status value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool RefLinkStatus
        {
            get { return m_RefLinkStatus; }
            set { m_RefLinkStatus = value; }
        }

        /// <summary>
        /// Gets or sets the Current port status value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool CurrentPortStatus
        {
            get { return m_CurrentPortStatus; }
            set { m_CurrentPortStatus = value; }
        }

        /// <summary>
        /// Gets or sets the Reference port status value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool RefPortStatus
        {
            get { return m_RefPortStatus; }
            set { m_RefPortStatus = value; }
        }

        /// <summary>
        /// Gets or sets the set port name value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string PortName
        {
            get { return m_PortName; }
            set { m_PortName = value; }
        }

        /// <summary>
        /// Gets or sets the current MAC Address value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string CurrentMAC
        {
            get { return m_CurrentMAC; }
            set { m_CurrentMAC = value; }
        }

        /// <summary>
        /// Gets or sets the Reference MAC Address value.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string RefMAC
        {
            get { return m_RefMAC; }
            set { m_RefMAC = value; }
        }

        /// <summary>
        /// Gets the flag determines there is link of not.
        /// </summary>
        public bool IsLink
        {
            // True only when CurrentMAC holds a comma, that is, more than one MAC address on the
            // port. A single address or a null or empty value gives false.
            get
            {
                var isLink = false;
                // if there is a link, exist mulitple mac address in CurrentMAC database item
                if (!string.IsNullOrEmpty(m_CurrentMAC) && m_CurrentMAC.Contains(","))
                    isLink = true;
                return isLink;
            }
        }

        /// <summary>
        /// Gets the flag determines there is an exception or not.
        /// </summary>
        public bool HasException
        {
            // Three independent checks, and any one of them flags the port. Reordering them does
            // not change the result.
            get
            {
                // Read once so all three checks use the same link result.
                var isLink = IsLink;
                // compare two MAC addresses
                if ((m_RefMAC != m_CurrentMAC) && !isLink)
                    return true;
                // compare two port status and link status
                if ((m_RefLinkStatus != m_CurrentLinkStatus) && (m_RefPortStatus != m_CurrentPortStatus))
                    return true;
                // if there is a exception
                if (m_RefMAC == "" && isLink)
                    return true;
                return false;
            }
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
        
        #endregion

        public override string ToString()
        {
            // Produces, for example, "SwitchMAC;5;2;12" for ID 5, switch 2, port 12.
            return String.Concat("SwitchMAC;", m_nID, ";", m_nSwitchId, ";", m_Port);
        }

        /// <summary>
        /// The int ID is boxed as a long, so callers comparing keys must unbox it as long, not as
        /// int.
        /// </summary>
        public override Object GetEntityKey()
        {
            return (long)m_nID;
        }

    }
}
