/*
 * Holds one set of application-wide settings: connection details for an Elastic store, disk space
 * and discovery limits, email server settings, event timing, dashboard choice, backup schedule and
 * a list of disabled event types. It is a serializable data contract derived from Entity, and its
 * entity type is fixed to GeneralSetting. The full constructor passes most of its string arguments
 * through Encryptor.DecryptTextWithExtraKey. It also turns a comma-separated string of numbers
 * into the DisabledEvents list. After that, every value is read or replaced through plain
 * properties that do no conversion of their own.
 */
using Renrelor.DAL.Common.Base;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Only members marked DataMember are serialized. Every public property here is marked
    /// IsRequired, so DataContractSerializer rejects a payload that lacks any one of them. It also
    /// creates the object without running either constructor, so the decryption and list parsing
    /// below do not run on that path.
    /// </summary>
    [DataContract]
    public class GeneralSettingEntity : Entity
    {
        #region Fields

        /// <summary>
        /// Backing value for both Id and GetEntityKey. The parameterless constructor sets it to 1,
        /// and the full constructor takes it from its argument.
        /// </summary>
        private int m_Id;
        private string m_ElasticIP;
        private int? m_ElasticPort;
        private int m_ElasticMaxNumberOfSearch;
        private string m_ElasticIndicesStartWith;
        private string m_ElasticUserName;
        private string m_ElasticPassword;
        private int m_ElasticRetention;
        private int m_MinimumDiscoveryDays;
        private int m_MinimumDiskSpace;
        private int m_MinimumDiskSpaceDays;
        private string m_FlowsFilesFolder;
        private string m_EmailServer;
        private string m_EmailUsername;
        private string m_EmailPassword;
        private int? m_EmailPort;
        private string m_EmailFrom;
        private string m_LocalPath;
        private int m_MinimalTimeBetweenEvents;
        private int m_MinimalTimeBetweenExceptions;
        private Enums.DefaultDashboard m_DefaultDashboard;
        private int m_PollingInterval;
        private DateTime? m_LastWriteTime;
        private DateTime? m_LastNetworkTrafficTime;
        /// <summary>
        /// Left null by the parameterless constructor. The full constructor always gives it a list,
        /// which may be empty.
        /// </summary>
        private List<Enums.EventTypes> m_DisabledEvents;
        private Boolean m_IsIntrusiveMonitoringEnable;
        private int m_DBVersion;
        private String m_BackupPath;
        private int m_DaysBetweenBackup;
        private DateTime? m_NextBeckup;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an object with the GeneralSetting entity type and Id 1, leaving every other
        /// field at its type default. That means null strings, zero ints, null nullables, false for
        /// the flag and a null DisabledEvents list, until the properties are set.
        /// </summary>
        public GeneralSettingEntity()
        {
            m_EntityType = Enums.EntityTypes.GeneralSetting;
            m_Id = 1;
        }

        /// <summary>
        /// Builds the settings from stored values. The arguments are matched by position only, and
        /// many of them share the type int or string, so swapping two of them at a call site still
        /// compiles but fills the wrong fields. Most string arguments are decrypted on the way in.
        /// The numbers, dates, flag, enum and backup path are stored exactly as given.
        /// </summary>
        public GeneralSettingEntity(int id, string elasticIP, int? elasticPort, int elasticMaxNumberOfSearch, string elasticIndicesStartWith, string elasticUserName, string elasticPassword, int elasticRetention,
                                    int minimumDiscoveryDays, int minimumDiskSpace, int minimumDiskSpaceDays, string flowsFilesFolder, string localPath, string emailServer, string emailUsername, string emailPassword, int? emailPort, string emailFrom,
                                    int minimalTimeBetweenEvents, int minimalTimeBetweenExceptions, Enums.DefaultDashboard defaultDashboard,int pollingInterval, DateTime? lastWriteTime, DateTime? lastNetworkTrafficTime, string disabledEvents,
                                    Boolean isIntrusiveMonitoringEnable, int dbVersion, String backupPath,int daysBetweenBackup,DateTime? nextBeckup)
        {
            m_EntityType = Enums.EntityTypes.GeneralSetting;
            m_Id = id;
            // Each of these string fields goes through the same decryption call with the same
            // extra key. Any new string field that is stored in encrypted form needs the same call
            // and key, or its property will return the raw stored text.
            m_ElasticIP = Encryptor.DecryptTextWithExtraKey(elasticIP, "GeneralSetting");
            m_ElasticPort = elasticPort;
            m_ElasticMaxNumberOfSearch = elasticMaxNumberOfSearch;
            m_ElasticIndicesStartWith = Encryptor.DecryptTextWithExtraKey(elasticIndicesStartWith, "GeneralSetting");
            m_ElasticUserName = Encryptor.DecryptTextWithExtraKey(elasticUserName, "GeneralSetting");
            m_ElasticPassword = Encryptor.DecryptTextWithExtraKey(elasticPassword, "GeneralSetting");
            m_ElasticRetention = elasticRetention;
            m_MinimumDiscoveryDays = minimumDiscoveryDays;
            m_MinimumDiskSpace = minimumDiskSpace;
            m_MinimumDiskSpaceDays = minimumDiskSpaceDays;
            m_FlowsFilesFolder = Encryptor.DecryptTextWithExtraKey(flowsFilesFolder, "GeneralSetting");
            m_LocalPath = Encryptor.DecryptTextWithExtraKey(localPath, "GeneralSetting");
            m_EmailServer = Encryptor.DecryptTextWithExtraKey(emailServer, "GeneralSetting");
            m_EmailUsername = Encryptor.DecryptTextWithExtraKey(emailUsername, "GeneralSetting");
            m_EmailPassword = Encryptor.DecryptTextWithExtraKey(emailPassword, "GeneralSetting");
            m_EmailPort = emailPort;
            m_EmailFrom = Encryptor.DecryptTextWithExtraKey(emailFrom, "GeneralSetting");
            m_MinimalTimeBetweenEvents = minimalTimeBetweenEvents;
            m_MinimalTimeBetweenExceptions = minimalTimeBetweenExceptions;
            m_DefaultDashboard = defaultDashboard;
            m_PollingInterval = pollingInterval;
            m_LastNetworkTrafficTime = lastNetworkTrafficTime;
            m_LastWriteTime = lastWriteTime;
            m_IsIntrusiveMonitoringEnable = isIntrusiveMonitoringEnable;
            m_DBVersion = dbVersion;
            // Unlike the other path fields, the backup path is not passed through the Encryptor
            // and is stored exactly as received.
            m_BackupPath = backupPath;
            m_DaysBetweenBackup = daysBetweenBackup;
            m_NextBeckup = nextBeckup;

            // The list is created before parsing, so a null or unparsable disabledEvents argument
            // still gives an empty list rather than a null one.
            m_DisabledEvents = new List<Enums.EventTypes>();

            if (disabledEvents != null)
            {
                // Each comma-separated token is parsed on its own. For example, "3,x,7" gives the
                // list [3, 7]: the token "x" fails to parse and is skipped. An empty string gives
                // one empty token, which fails to parse, so the list stays empty. Duplicate
                // numbers are kept, and their order follows the string.
                foreach (var val in disabledEvents.Split(','))
                {
                    int result;

                    // The cast to the enum does not check that the number matches a defined
                    // EventTypes member. Any value that parses as an int is added as it is.
                    if (int.TryParse(val, out result))
                        m_DisabledEvents.Add((Enums.EventTypes)result);
                }
            }
        }

        #endregion

        #region Parameters

        [DataMember(IsRequired = true)]
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        /// <summary>
        /// The getter returns the value already decrypted by the full constructor. The setter
        /// stores its argument unchanged, with no encryption or decryption, and the same holds for
        /// every string property of this class.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string ElasticIP
        {
            get { return m_ElasticIP; }
            set { m_ElasticIP = value; }
        }

        [DataMember(IsRequired = true)]
        public int? ElasticPort
        {
            get { return m_ElasticPort; }
            set { m_ElasticPort = value; }
        }

        [DataMember(IsRequired = true)]
        public int ElasticMaxNumberOfSearch
        {
            get { return m_ElasticMaxNumberOfSearch; }
            set { m_ElasticMaxNumberOfSearch = value; }
        }

        [DataMember(IsRequired = true)]
        public string ElasticIndicesStartWith
        {
            get { return m_ElasticIndicesStartWith; }
            set { m_ElasticIndicesStartWith = value; }
        }

        [DataMember(IsRequired = true)]
        public string ElasticUserName
        {
            get { return m_ElasticUserName; }
            set { m_ElasticUserName = value; }
        }

        [DataMember(IsRequired = true)]
        public string ElasticPassword
        {
            get { return m_ElasticPassword; }
            set { m_ElasticPassword = value; }
        }

        [DataMember(IsRequired = true)]
        public int ElasticRetention
        {
            get { return m_ElasticRetention; }
            set { m_ElasticRetention = value; }
        }

        [DataMember(IsRequired = true)]
        public int MinimumDiscoveryDays
        {
            get { return m_MinimumDiscoveryDays; }
            set { m_MinimumDiscoveryDays = value; }
        }

        [DataMember(IsRequired = true)]
        public int MinimumDiskSpace
        {
            get { return m_MinimumDiskSpace; }
            set { m_MinimumDiskSpace = value; }
        }

        [DataMember(IsRequired = true)]
        public int MinimumDiskSpaceDays
        {
            get { return m_MinimumDiskSpaceDays; }
            set { m_MinimumDiskSpaceDays = value; }
        }

        [DataMember(IsRequired = true)]
        public string FlowsFilesFolder
        {
            get { return m_FlowsFilesFolder; }
            set { m_FlowsFilesFolder = value; }
        }

        [DataMember(IsRequired = true)]
        public string LocalPath
        {
            get { return m_LocalPath; }
            set { m_LocalPath = value; }
        }

        [DataMember(IsRequired = true)]
        public string EmailServer
        {
            get { return m_EmailServer; }
            set { m_EmailServer = value; }
        }

        [DataMember(IsRequired = true)]
        public string EmailUsername
        {
            get { return m_EmailUsername; }
            set { m_EmailUsername = value; }
        }

        [DataMember(IsRequired = true)]
        public string EmailPassword
        {
            get { return m_EmailPassword; }
            set { m_EmailPassword = value; }
        }

        [DataMember(IsRequired = true)]
        public int? EmailPort
        {
            get { return m_EmailPort; }
            set { m_EmailPort = value; }
        }

        [DataMember(IsRequired = true)]
        public string EmailFrom
        {
            get { return m_EmailFrom; }
            set { m_EmailFrom = value; }
        }

        [DataMember(IsRequired = true)]
        public int MinimalTimeBetweenEvents
        {
            get { return m_MinimalTimeBetweenEvents; }
            set { m_MinimalTimeBetweenEvents = value; }
        }

        [DataMember(IsRequired = true)]
        public int MinimalTimeBetweenExceptions
        {
            get { return m_MinimalTimeBetweenExceptions; }
            set { m_MinimalTimeBetweenExceptions = value; }
        }

        [DataMember(IsRequired = true)]
        public Enums.DefaultDashboard DefaultDashboard
        {
            get { return m_DefaultDashboard; }
            set { m_DefaultDashboard = value; }
        }

        [DataMember(IsRequired = true)]
        public int PollingInterval
        {
            get { return m_PollingInterval; }
            set { m_PollingInterval = value; }
        }

        [DataMember(IsRequired = true)]
        public DateTime? LastWriteTime
        {
            get { return m_LastWriteTime; }
            set { m_LastWriteTime = value; }
        }

        [DataMember(IsRequired = true)]
        public DateTime? LastNetworkTrafficTime
        {
            get { return m_LastNetworkTrafficTime; }
            set { m_LastNetworkTrafficTime = value; }
        }

        /// <summary>
        /// The getter returns the stored list object itself, so changes a caller makes to it change
        /// this entity. The setter can also replace it with null.
        /// </summary>
        [DataMember(IsRequired = true)]
        public List<Enums.EventTypes> DisabledEvents
        {
            get { return m_DisabledEvents; }
            set { m_DisabledEvents = value; }
        }

        [DataMember(IsRequired = true)]
        public Boolean IsIntrusiveMonitoringEnable
        {
            get { return m_IsIntrusiveMonitoringEnable; }
            set { m_IsIntrusiveMonitoringEnable = value; }
        }

        [DataMember(IsRequired = true)]
        public int DBVersion
        {
            get { return m_DBVersion; }
            set { m_DBVersion = value; }
        }

        [DataMember(IsRequired = true)]
        public String BackupPath
        {
            get { return m_BackupPath; }
            set { m_BackupPath = value; }
        }

        [DataMember(IsRequired = true)]
        public DateTime? NextBeckup
        {
            get { return m_NextBeckup; }
            set { m_NextBeckup = value; }
        }

        [DataMember(IsRequired = true)]
        public int DaysBetweenBackup
        {
            get { return m_DaysBetweenBackup; }
            set { m_DaysBetweenBackup = value; }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Produces the type tag and the Id separated by a semicolon. For example, an Id of 1 gives
        /// "GeneralSetting;1".
        /// </summary>
        public override string ToString()
        {
            return string.Format("GeneralSetting;{0}", m_Id);
        }

        /// <summary>
        /// Returns the Id boxed as an int. Code that compares entity keys must therefore compare it
        /// with an int, not a long.
        /// </summary>
        public override object GetEntityKey()
        {
            return m_Id;
        }

        #endregion
    }
}
