/*
 * Serializable data contract for one traffic counter row: an ID, a component's IP and MAC text, a
 * numeric protocol, and throughput and flow values held as strings. It has no parameterless
 * constructor, so the caller picks the entity type when constructing it. ToString gives a short
 * semicolon-separated summary.
 */
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class ProfileTrafficCounterEntity : Entity
    {
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        }

        [DataMember(IsRequired = true)]
        public string ComponentIP
        {
            get { return this.m_strComponentIP; }
            set { this.m_strComponentIP = value; }
        }

        [DataMember(IsRequired = true)]
        public string ComponentMAC
        {
            get { return this.m_strComponentMAC; }
            set { this.m_strComponentMAC = value; }
        }

        [DataMember(IsRequired = true)]
        public int Protocol
        {
            get { return this.m_nProtocol; }
            set { this.m_nProtocol = value; }
        }

        /// <summary>
        /// The plural property name maps to the singular m_strThroughput field. The value is stored
        /// as passed, with no parsing, so its format is whatever the caller supplies.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Throughputs
        {
            get { return this.m_strThroughput; }
            set { this.m_strThroughput = value; }
        }

        [DataMember(IsRequired = true)]
        public string Flows
        {
            get { return this.m_strFlows; }
            set { this.m_strFlows = value; }
        }

        /// <summary>
        /// ID is not a parameter and stays zero until set; the entity type comes from the argument
        /// rather than being fixed by the class.
        /// </summary>
        public ProfileTrafficCounterEntity(EntityTypes entityType, string componentIP, string componentMAC, int protocol, string throughput, string flows)
        {
            m_EntityType = entityType;
            m_strComponentIP = componentIP;
            m_strComponentMAC = componentMAC;
            m_nProtocol = protocol;
            m_strThroughput = throughput;
            m_strFlows = flows;
        }

        override public object GetEntityKey()
        {
            return (long)m_nID;
        }
        /// <summary>
        /// Includes only the ID, IP and protocol, and a null IP concatenates as empty: ID 3, no IP
        /// and protocol 6 give "ProfileTrafficCounter;3;;6".
        /// </summary>
        public override string ToString()
        {
            return "ProfileTrafficCounter;" + m_nID + ";" + m_strComponentIP + ";" + m_nProtocol;
        }

        #region serializable members
        private int m_nID;
        private string m_strComponentIP;
        private string m_strComponentMAC;
        private int m_nProtocol;
        private string m_strThroughput;
        private string m_strFlows;
        #endregion serializable members
    }
}
