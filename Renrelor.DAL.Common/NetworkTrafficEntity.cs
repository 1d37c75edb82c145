/*
 * Records traffic between a source and a destination, each given by an IP and a MAC string, with a
 * map from an int key to a long throughput total. It is a serializable Entity. Unlike the other
 * entities, its entity type is chosen by the caller, so one class can stand for more than one
 * entity type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class NetworkTrafficEntity : Entity
    {
        #region Fields

        private int m_nID;
        private string m_strSourceIP;
        private string m_strSourceMAC;
        private string m_strDestinationIP;
        private string m_strDestinationMAC;
        /// <summary>
        /// The map is stored by reference. The constructor and setter keep the caller's dictionary
        /// itself, so later changes to it are visible through ProtocolThroughputs.
        /// </summary>
        private Dictionary<int, long> m_ProtocolThroughputs;
        #endregion

        #region Constructors

        /// <summary>
        /// Sets only the given entity type. The addresses and the throughput map stay null until
        /// they are set.
        /// </summary>
        public NetworkTrafficEntity(Enums.EntityTypes entityType)
        {
            m_EntityType = entityType;
        }

        /// <summary>
        /// Takes no ID, so the ID stays 0 until it is set. The dictionary argument is kept by
        /// reference and not copied.
        /// </summary>
        public NetworkTrafficEntity(Enums.EntityTypes entityType, string sourceIP, string sourceMAC, string destinationIP, string destinationMAC, Dictionary<int, long> protocolThroughputs)
        {
            m_EntityType = entityType;
            m_strSourceIP = sourceIP;
            m_strSourceMAC = sourceMAC;
            m_strDestinationIP = destinationIP;
            m_strDestinationMAC = destinationMAC;
            m_ProtocolThroughputs = protocolThroughputs;
        }
        #endregion

        #region Parameters

        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }
        [DataMember(IsRequired = true)]
        public string SourceIP
        {
            get { return m_strSourceIP; }
            set { m_strSourceIP = value; }
        }
        [DataMember(IsRequired = true)]
        public string SourceMAC
        {
            get { return m_strSourceMAC; }
            set { m_strSourceMAC = value; }
        }
        [DataMember(IsRequired = true)]
        public string DestinationIP
        {
            get { return m_strDestinationIP; }
            set { m_strDestinationIP = value; }
        }
        [DataMember(IsRequired = true)]
        public string DestinationMAC
        {
            get { return m_strDestinationMAC; }
            set { m_strDestinationMAC = value; }
        }
        [DataMember(IsRequired = true)]
        public Dictionary<int, long> ProtocolThroughputs
        {
            get { return m_ProtocolThroughputs; }
            set { m_ProtocolThroughputs = value; }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Widens and boxes the ID as a long. A caller comparing keys must therefore compare with a
        /// long, not an int.
        /// </summary>
        public override object GetEntityKey()
        {
            return (long)m_nID;
        }

        public override string ToString()
        {
            return string.Format("NetworkTraffic;{0};{1};{2}", m_nID, m_strSourceIP, m_strDestinationIP);

        }
        #endregion
    }
}
