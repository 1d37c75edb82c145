/*
 * Stores the settings of one reference profile event as a data contract: whether it is enabled, a
 * threshold and a duration, with the event's enum value serving as both ID and key. Each
 * constructor sets the entity type itself, because the parameterized one does not chain to the
 * parameterless one. A change to that default setup therefore has to be made in both.
 */
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Per-event threshold settings. The enum value itself is the identity.
    /// </summary>
    [DataContract]
    public class ReferenceProfileEventsEntity : Entity
    {
        [DataMember(IsRequired = true)]
        public ReferenceProfileEvents ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        }

        [DataMember(IsRequired = true)]
        public int Threshold
        {
            get { return this.m_nThreshold; }
            set { this.m_nThreshold = value; }
        }

        [DataMember(IsRequired = true)]
        public bool Enabled
        {
            get { return this.m_Enabled; }
            set { this.m_Enabled = value; }
        }

        [DataMember(IsRequired = true)]
        public int Duration
        {
            get { return this.m_nDuration; }
            set { this.m_nDuration = value; }
        }

        public ReferenceProfileEventsEntity()
        {
            m_EntityType = EntityTypes.ReferenceProfileEvents;
        }

        /// <summary>
        /// Argument order differs from field order. Enabled comes before threshold and duration, so
        /// positional callers must pass (id, enabled, threshold, duration).
        /// </summary>
        public ReferenceProfileEventsEntity(ReferenceProfileEvents id, bool enabled, int nThreshold, int nDuration)
        {
            m_EntityType = EntityTypes.ReferenceProfileEvents;

            m_nID = id;
            m_nThreshold = nThreshold;
            m_Enabled = enabled;
            m_nDuration = nDuration;
        }

        public override string ToString()
        {
            // Only the type tag and the enum value appear. Concatenating an enum gives its member
            // name, or the bare number when the value has no named member, and the threshold, flag
            // and duration are left out.
            return "ReferenceProfileEvents;" + m_nID;
        }

        /// <summary>
        /// Returns the enum value boxed as its enum type, not widened to long as the other entities
        /// are.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_nID;
        }
        #region serializable members
        private ReferenceProfileEvents m_nID;
        private int m_nThreshold;
        private bool m_Enabled;
        private int m_nDuration;
        #endregion serializable members
    }
}
