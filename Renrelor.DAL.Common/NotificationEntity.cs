/*
 * Serializable data contract for one notification setup: an exception name, type and severity, an
 * enabled flag, four channel on/off flags each paired with a text, a list of nested ExceptionRule
 * conditions, and lists of TCP and serial communication entities. Only the members marked
 * DataMember are serialized. IsTCPNotificationEnabled, IsSerialNotificationEnabled and
 * NotificationEnabledMask are computed on each read from the same backing fields. Both
 * constructors set the entity type and start all three lists empty, and GetEntityKey exposes the
 * numeric ID as the entity key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// IsRequired on every DataMember below means DataContractSerializer rejects a payload that
    /// lacks any one of them. That serializer also rebuilds the object without running a
    /// constructor, so after deserialization the lists hold whatever was serialized, including
    /// null.
    /// </summary>
    [DataContract]
    public class NotificationEntity : Entity
    {
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        }

        [DataMember(IsRequired = true)]
        public string ExceptionName
        {
            get { return this.m_ExceptionName; }
            set { this.m_ExceptionName = value; }
        }

        [DataMember(IsRequired = true)]
        public ExceptionType ExceptionType
        {
            get { return this.m_ExceptionType; }
            set { this.m_ExceptionType = value; }
        }

        [DataMember(IsRequired = true)]
        public Severity Severity
        {
            get { return this.m_Severity; }
            set { this.m_Severity = value; }
        }

        [DataMember(IsRequired = true)]
        public bool Enabled
        {
            get { return this.m_Enabled; }
            set { this.m_Enabled = value; }
        }

        [DataMember(IsRequired = true)]
        public bool IsMessageNotificationEnabled
        {
            get { return this.m_IsMessageNotificationEnabled; }
            set { this.m_IsMessageNotificationEnabled = value; }
        }

        [DataMember(IsRequired = true)]
        public bool IsSoundNotificationEnabled
        {
            get { return this.m_IsSoundNotificationEnabled; }
            set { this.m_IsSoundNotificationEnabled = value; }
        }

        [DataMember(IsRequired = true)]
        public bool IsEmailNotificationEnabled
        {
            get { return this.m_IsEmailNotificationEnabled; }
            set { this.m_IsEmailNotificationEnabled = value; }
        }

        [DataMember(IsRequired = true)]
        public bool IsLaunchAppNotificationEnabled
        {
            get { return this.m_IsLaunchAppNotificationEnabled; }
            set { this.m_IsLaunchAppNotificationEnabled = value; }
        }

        [DataMember(IsRequired = true)]
        public string MessageNotification
        {
            get { return this.m_MessageNotification; }
            set { this.m_MessageNotification = value; }
        }

        [DataMember(IsRequired = true)]
        public string SoundNotification
        {
            get { return this.m_SoundNotification; }
            set { this.m_SoundNotification = value; }
        }

        [DataMember(IsRequired = true)]
        public string EmailNotification
        {
            get { return this.m_EmailNotification; }
            set { this.m_EmailNotification = value; }
        }

        [DataMember(IsRequired = true)]
        public string LaunchAppNotification
        {
            get { return this.m_LaunchAppNotification; }
            set { this.m_LaunchAppNotification = value; }
        }

        [DataMember(IsRequired = true)]
        public List<ExceptionRule> ExceptionRules
        {
            get { return this.m_ExceptionRules; }
            set { this.m_ExceptionRules = value; }
        }

        [DataMember(IsRequired = true)]
        public List<TCPCommunicationEntity> TCPCommunications
        {
            get { return this.m_TCPCommunications; }
            set { this.m_TCPCommunications = value; }
        }

        [DataMember(IsRequired = true)]
        public List<SerialCommunicationEntity> SerialCommunications
        {
            get { return this.m_SerialCommunications; }
            set { this.m_SerialCommunications = value; }
        }

        /// <summary>
        /// True once the TCP list holds at least one entry; there is no separate flag, so adding or
        /// removing list items is what turns it on or off. Enumerable.Count throws
        /// ArgumentNullException if the list was set to null.
        /// </summary>
        public bool IsTCPNotificationEnabled
        {
            get
            {
                return (TCPCommunications.Count() > 0);
            }
        }
        /// <summary>
        /// Same rule as the TCP property, applied to the serial list: an empty list gives false and
        /// a null list throws.
        /// </summary>
        public bool IsSerialNotificationEnabled
        {
            get
            {
                return (SerialCommunications.Count() > 0);
            }
        }

        /// <summary>
        /// Bit mask of enabled channels: message 1, sound 2, email 4, launch app 8.
        /// Message plus email gives 5; all four give 15.
        /// </summary>
        public int NotificationEnabledMask
        {
            get
            {
                // The mask reads only the four channel flags; Enabled and the TCP and serial lists
                // do not contribute. A disabled entity with sound and launch app on still reports
                // 2 + 8 = 10.
                int mask = 0;

                // Each flag adds a distinct power of two, so no two combinations share a sum and a
                // single channel can be tested with a bitwise AND, for example (mask & 4) != 0 for
                // email.
                if (m_IsMessageNotificationEnabled) mask += 1;
                if (m_IsSoundNotificationEnabled) mask += 2;
                if (m_IsEmailNotificationEnabled) mask += 4;
                if (m_IsLaunchAppNotificationEnabled) mask += 8;

                return mask;
            }
        }

        /// <summary>
        /// Every instance built here starts with non-null empty lists, so the count-based
        /// properties work and callers can add items straight away until a list is replaced.
        /// </summary>
        public NotificationEntity()
        {
            m_EntityType = EntityTypes.Notification;
            m_ExceptionRules = new List<ExceptionRule>();
            m_TCPCommunications = new List<TCPCommunicationEntity>();
            m_SerialCommunications = new List<SerialCommunicationEntity>();
        }

        /// <summary>
        /// Leaves ID at zero; the entity type and ExceptionRules come from the parameterless
        /// constructor; the two lists are stored as passed, not copied.
        /// </summary>
        public NotificationEntity(string exceptionName, ExceptionType exceptionType, Severity severity,
            bool enabled,
            bool isMessageNotificationEnabled, bool isSoundNotificationEnabled, bool isEmailNotificationEnabled, bool isLaunchAppNotificationEnabled,
            string messageNotification, string soundNotification, string emailNotification, string launchAppNotification,
            List<TCPCommunicationEntity> tcpCommunications, List<SerialCommunicationEntity> serialCommunications) : this()
        {
            m_ExceptionName = exceptionName;
            m_ExceptionType = exceptionType;
            m_Severity = severity;
            m_Enabled = enabled;
            m_IsMessageNotificationEnabled = isMessageNotificationEnabled;
            m_IsSoundNotificationEnabled = isSoundNotificationEnabled;
            m_IsEmailNotificationEnabled = isEmailNotificationEnabled;
            m_IsLaunchAppNotificationEnabled = isLaunchAppNotificationEnabled;
            m_MessageNotification = messageNotification;
            m_SoundNotification = soundNotification;
            m_EmailNotification = emailNotification;
            m_LaunchAppNotification = launchAppNotification;
            // The lists created by this() are replaced here by the arguments. A null argument
            // leaves the list null, and the matching Is...NotificationEnabled getter then throws.
            m_TCPCommunications = tcpCommunications;
            m_SerialCommunications = serialCommunications;
        }

        public override object GetEntityKey()
        {
            // Widens the int ID to long before boxing, so the key equals a boxed long of the same
            // value but not a boxed int: ((object)5L).Equals(5) is false.
            return (long)m_nID;
        }

        /// <summary>
        /// Nested rule condition with no DataContract attribute of its own. Every member except the
        /// two enums is nullable, so each measurement can be left null when a rule does not carry
        /// it.
        /// </summary>
        public class ExceptionRule
        {
            public EventTypes EventType {
                get;
                set;
            }
            public RuleConditions RuleCondition {
                get;
                set;
            }
            public int? EventDurationTime {
                get;
                set;
            }
            public int? EventWithinDurationTime {
                get;
                set;
            }
            public double? EventThroughput {
                get;
                set;
            }
            public int? EventRepetition {
                get;
                set;
            }
            public int? ProtocolId {
                get;
                set;
            }
            public int? UserDefinedRuleId {
                get;
                set;
            }
        }

        #region serializable members
        /// <summary>
        /// Backing fields for the properties above. The DataMember attributes sit on the
        /// properties, so serialization reads and writes through the getters and setters, not
        /// through these fields directly.
        /// </summary>
        private int m_nID;
        private string m_ExceptionName;
        private ExceptionType m_ExceptionType;
        private Severity m_Severity;
        private bool m_Enabled;
        private bool m_IsMessageNotificationEnabled;
        private bool m_IsSoundNotificationEnabled;
        private bool m_IsEmailNotificationEnabled;
        private bool m_IsLaunchAppNotificationEnabled;
        private string m_MessageNotification;
        private string m_SoundNotification;
        private string m_EmailNotification;
        private string m_LaunchAppNotification;
        private List<ExceptionRule> m_ExceptionRules;
        private List<TCPCommunicationEntity> m_TCPCommunications;
        private List<SerialCommunicationEntity> m_SerialCommunications;

        #endregion serializable members
    }
}
