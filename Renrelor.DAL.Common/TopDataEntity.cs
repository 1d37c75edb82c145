/*
 * Serializable data contract for one row of figures tied to a protocol ID. It holds a throughput
 * and flow count for a named IP, plus two name and count pairs for conversations, one counted in
 * flows and one in throughput. Both constructors set the entity type, and the other one fills
 * every field except the ID. ToString and GetEntityKey expose a short summary and the numeric ID.
 */
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class TopDataEntity : Entity
    {
        #region serializable members
        private int m_nID;
        private int m_ProtocolId;
        /// <summary>
        /// Throughput values are long while flow counts are int, so the two throughput fields can
        /// hold totals above int.MaxValue (2,147,483,647) that the flow counts cannot.
        /// </summary>
        private long m_Throughput;
        private string m_IPName;
        private int m_FlowsCount;
        private string m_ConversationsFlowsName;
        private int m_ConversationsFlowsCount;
        private string m_ConversationsThroughputName;
        private long m_ConversationsThroughputCount;
        #endregion serializable members

        /// <summary>
        /// Every member is IsRequired, so a payload missing any of the nine fails
        /// DataContractSerializer deserialization. The values themselves, zero included, are
        /// accepted as they are.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        }

        [DataMember(IsRequired = true)]
        public int ProtocolId
        {
            get { return this.m_ProtocolId; }
            set { this.m_ProtocolId = value; }
        }

        [DataMember(IsRequired = true)]
        public long Throughput
        {
            get { return this.m_Throughput; }
            set { this.m_Throughput = value; }
        }

        [DataMember(IsRequired = true)]
        public string IPName
        {
            get { return this.m_IPName; }
            set { this.m_IPName = value; }
        }

        [DataMember(IsRequired = true)]
        public int FlowsCount
        {
            get { return this.m_FlowsCount; }
            set { this.m_FlowsCount = value; }
        }

        [DataMember(IsRequired = true)]
        public string ConversationsFlowsName
        {
            get { return this.m_ConversationsFlowsName; }
            set { this.m_ConversationsFlowsName = value; }
        }

        [DataMember(IsRequired = true)]
        public int ConversationsFlowsCount
        {
            get { return this.m_ConversationsFlowsCount; }
            set { this.m_ConversationsFlowsCount = value; }
        }

        [DataMember(IsRequired = true)]
        public string ConversationsThroughputName
        {
            get { return this.m_ConversationsThroughputName; }
            set { this.m_ConversationsThroughputName = value; }
        }

        [DataMember(IsRequired = true)]
        public long ConversationsThroughputCount
        {
            get { return this.m_ConversationsThroughputCount; }
            set { this.m_ConversationsThroughputCount = value; }
        }

        public TopDataEntity()
        {
            m_EntityType = EntityTypes.TopData;
        }

        /// <summary>
        /// Leaves ID at zero; the entity type comes from the parameterless constructor.
        /// </summary>
        public TopDataEntity(int protocolId, long throughput, string ipName, int flowsCount,
            string conversationsFlowsName,
            int conversationsFlowsCount,
            string conversationsThroughputName,
            long conversationsThroughputCount) : this()
        {
            // Arguments are copied field by field with no checks, so negative counts or null names
            // are stored unchanged.
            m_ProtocolId = protocolId;
            m_Throughput = throughput;
            m_IPName = ipName;
            m_FlowsCount = flowsCount;
            m_ConversationsFlowsName = conversationsFlowsName;
            m_ConversationsFlowsCount = conversationsFlowsCount;
            m_ConversationsThroughputName = conversationsThroughputName;
            m_ConversationsThroughputCount = conversationsThroughputCount;
        }

        /// <summary>
        /// Leaves out the names and counts: ID 4, protocol 6 and throughput 1500 give
        /// "TopData;4;6;1500".
        /// </summary>
        public override string ToString()
        {
            return "TopData;" + m_nID + ";" + m_ProtocolId + ";" + m_Throughput;
        }
        /// <summary>
        /// Boxed as long, so keys compare equal only to other boxed long values, not to boxed ints.
        /// </summary>
        override public object GetEntityKey()
        {
            return (long)m_nID;
        }
    }
}
