/*
 * Two serializable query keys built on EntityKey. EventKey is bound to the Event entity type and
 * carries optional filter values. TimeRangeKey takes its entity type from the caller along with a
 * start and end time, and leaves its other values null until they are assigned.
 */
using System;
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class EventKey : EntityKey
    {
        /// <summary>
        /// None of these members is IsRequired, and their nullable types let any of them be omitted
        /// or null.
        /// </summary>
        [DataMember]
        public short? EventType;

        [DataMember]
        public string IP;

        [DataMember]
        public string MAC;

        [DataMember]
        public bool? Active;

        [DataMember]
        public DateTime? FromTime;

        public EventKey() : base(EntityTypes.Event)
        {
        }
    }

    [DataContract]
    public class TimeRangeKey : EntityKey
    {
        [DataMember]
        public System.DateTime RangeStart;

        [DataMember]
        public System.DateTime RangeEnd;

        [DataMember]
        public string FreeText;

        [DataMember]
        public short? Severity;

        [DataMember]
        public short? Status;

        [DataMember]
        public short? Type;

        [DataMember]
        public string IPAddress;

        public TimeRangeKey(EntityTypes entityType, System.DateTime rangeStart, System.DateTime rangeEnd)
            : base(entityType)
        {
            this.RangeStart = rangeStart;
            this.RangeEnd = rangeEnd;
        }
    }
}
