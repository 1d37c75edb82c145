/*
 * Records one event: its type, source IP and MAC, time, description, a reference-exception string,
 * and optional active flag, last update, total throughput and protocol list. The four constructors
 * each set the entity type themselves rather than chaining, and they differ in what they leave
 * unset. The parameterless one sets Id to 1 and leaves the list null. The seven- and
 * eight-argument ones create an empty list and leave the optional values null, apart from Active
 * in the eight-argument one. The eleven-argument one stores every value given. GetEntityKey
 * returns Id as a boxed int.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class EventEntity : Entity
    {
        #region Fields
        private int m_Id;
        private Enums.EventTypes m_Type;
        private string m_SourceIP;
        private string m_SourceMAC;
        private DateTime m_TimeAction;
        private string m_Description;
        private string m_ReferenceException;
        /// <summary>
        /// Nullable like LastUpdate and TotalThroughput, so null marks a value the shorter
        /// constructors did not supply.
        /// </summary>
        private bool? m_Active;
        private DateTime? m_LastUpdate;
        private long? m_TotalThroughput;
        /// <summary>
        /// Null after the parameterless constructor, and whatever the caller passed to the
        /// eleven-argument one, so readers must allow for null.
        /// </summary>
        private List<string> m_ReferenceProtocols;

        #endregion

        #region Constructors
        /// <summary>
        /// Id starts at 1, not 0. All other fields keep their defaults, the protocol list included.
        /// </summary>
        public EventEntity()
        {
            m_EntityType = Enums.EntityTypes.Event;
            m_Id = 1;
        }
        public EventEntity(int id, Enums.EventTypes type, string sourceIP, string sourceMAC, DateTime timeAction, string description, string referenceException)
        {
            m_EntityType = Enums.EntityTypes.Event;
            m_Id = id;
            m_Type = type;
            m_SourceIP = sourceIP;
            m_SourceMAC = sourceMAC;
            m_TimeAction = timeAction;
            m_Description = description;
            m_ReferenceException = referenceException;
            m_Active = null;
            m_LastUpdate = null;
            m_TotalThroughput = null;
            // A new empty list per instance, so events built this way never share one.
            m_ReferenceProtocols = new List<string>();
        }
        public EventEntity(int id, Enums.EventTypes type, string sourceIP, string sourceMAC, DateTime timeAction, string description, string referenceException, bool? active)
        {
            m_EntityType = Enums.EntityTypes.Event;
            m_Id = id;
            m_Type = type;
            m_SourceIP = sourceIP;
            m_SourceMAC = sourceMAC;
            m_TimeAction = timeAction;
            m_Description = description;
            m_ReferenceException = referenceException;
            // This is the only step where this overload differs from the seven-argument one.
            m_Active = active;
            m_LastUpdate = null;
            m_TotalThroughput = null;
            m_ReferenceProtocols = new List<string>();
        }

        public EventEntity(int id, Enums.EventTypes type, string sourceIP, string sourceMAC, DateTime timeAction, string description, string referenceException, bool? active, DateTime? lastUpdate, long? totalThroughput, List<string> referenceProtocols)
        {
            m_EntityType = Enums.EntityTypes.Event;
            m_Id = id;
            m_Type = type;
            m_SourceIP = sourceIP;
            m_SourceMAC = sourceMAC;
            m_TimeAction = timeAction;
            m_Description = description;
            m_ReferenceException = referenceException;
            m_Active = active;
            m_LastUpdate = lastUpdate;
            m_TotalThroughput = totalThroughput;
            // The reference is stored as given, so later changes to the caller's list show through
            // ReferenceProtocols, and a null argument leaves it null.
            m_ReferenceProtocols = referenceProtocols;
        }
        #endregion

        #region Properties
        [DataMember(IsRequired = true)]
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        [DataMember(IsRequired = true)]
        public Enums.EventTypes Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        [DataMember(IsRequired = true)]
        public string SourceIP
        {
            get { return m_SourceIP; }
            set { m_SourceIP = value; }
        }
        [DataMember(IsRequired = true)]
        public string SourceMAC
        {
            get { return m_SourceMAC; }
            set { m_SourceMAC = value; }
        }
        [DataMember(IsRequired = true)]
        public DateTime TimeAction
        {
            get { return m_TimeAction; }
            set { m_TimeAction = value; }
        }
        [DataMember(IsRequired = true)]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        [DataMember(IsRequired = true)]
        public string ReferenceException
        {
            get { return m_ReferenceException; }
            set { m_ReferenceException = value; }
        }
        [DataMember(IsRequired = true)]
        public bool? Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }
        [DataMember(IsRequired = true)]
        public DateTime? LastUpdate
        {
            get { return m_LastUpdate; }
            set { m_LastUpdate = value; }
        }
        [DataMember(IsRequired = true)]
        public long? TotalThroughput
        {
            get { return m_TotalThroughput; }
            set { m_TotalThroughput = value; }
        }
        [DataMember(IsRequired = true)]
        public List<string> ReferenceProtocols
        {
            get { return m_ReferenceProtocols; }
            set { m_ReferenceProtocols = value; }
        }
        #endregion

        #region Ovveride Functions
        /// <summary>
        /// Tag plus Id only. For example, Id 42 gives Event;42.
        /// </summary>
        public override string ToString()
        {
            return "Event;" + m_Id;
        }

        /// <summary>
        /// Returns a boxed int, not a long as AllowedComponentEntity does, so keys of the two kinds
        /// never compare equal through Equals.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_Id;
        }
        #endregion
    }
}
