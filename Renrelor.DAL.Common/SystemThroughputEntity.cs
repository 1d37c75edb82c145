/*
 * Serializable data contract for one throughput sample, made of a timestamp and a 64-bit value.
 * The timestamp also serves as the entity key, and TimeKey reduces it to an hour:minute label.
 */
using System;
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class SystemThroughputEntity : Entity
    {
        #region serializable members
        private DateTime m_Time;
        private Int64 m_Throughput;

        #endregion serializable members

        [DataMember(IsRequired = true)]
        public DateTime Time
        {
            get { return this.m_Time; }
            set { this.m_Time = value; }
        }

        [DataMember(IsRequired = true)]
        public Int64 Throughput
        {
            get { return this.m_Throughput; }
            set { this.m_Throughput = value; }
        }

        public SystemThroughputEntity()
        {
            m_EntityType = EntityTypes.SystemThroughput;
        }

        /// <summary>
        /// Sets the entity type through the parameterless constructor.
        /// </summary>
        public SystemThroughputEntity(DateTime time, Int64 throughput) : this()
        {
            m_Throughput = throughput;
            m_Time = time;
        }

        public string TimeKey
        {
            get
            {
                // Drops the date and seconds, so 9:05:47 on any day gives "09:05" and every sample
                // in the same minute shares a label. Hours are on a 24-hour scale, so 21:05 stays
                // "21:05".
                return string.Format("{0:00}:{1:00}", m_Time.Hour, m_Time.Minute);
            }
        }

        public override string ToString()
        {
            return "SystemThroughput;" + m_Time + ";" + m_Throughput;
        }
        /// <summary>
        /// Keyed by time rather than an ID, so two samples with equal DateTime values produce equal
        /// keys.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_Time;
        }
    }
}
