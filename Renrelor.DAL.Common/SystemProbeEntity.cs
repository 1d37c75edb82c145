/*
 * Serializable data contract describing one probe host: ID, host name, description, user name,
 * password, path, the time of its last activity and an offline flag. The parameterless constructor
 * fixes the entity type, and the other fills the descriptive fields on top of it. ToString and
 * GetEntityKey expose a summary and the numeric ID.
 */
using System;
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class SystemProbeEntity : Entity
    {
        #region serializable members
        private int m_nID;
        private string m_HostName;
        private string m_Description;
        private string m_UserName;
        private string m_Password;
        private string m_Path;
        /// <summary>
        /// Null stands for no recorded activity. Because it is a required data member, the element
        /// must still be present in a payload even when its value is null.
        /// </summary>
        private DateTime? m_LastActivity;
        private bool m_IsOffline;
        #endregion serializable members

        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        }

        [DataMember(IsRequired = true)]
        public string HostName
        {
            get { return this.m_HostName; }
            set { this.m_HostName = value; }
        }
        [DataMember(IsRequired = true)]
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        [DataMember(IsRequired = true)]
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        [DataMember(IsRequired = true)]
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }

        [DataMember(IsRequired = true)]
        public string Path
        {
            get { return this.m_Path; }
            set { this.m_Path = value; }
        }

        [DataMember(IsRequired = true)]
        public DateTime? LastActivity
        {
            get { return this.m_LastActivity; }
            set { this.m_LastActivity = value; }
        }

        /// <summary>
        /// Stored independently of LastActivity; nothing in this class derives one from the other.
        /// </summary>
        [DataMember(IsRequired = true)]
        public bool IsOffline
        {
            get { return this.m_IsOffline; }
            set { this.m_IsOffline = value; }
        }

        public SystemProbeEntity()
        {
            m_EntityType = EntityTypes.SystemProbe;
        }
        /// <summary>
        /// Leaves ID at zero; the entity type comes from the parameterless constructor. A new probe starts with no activity and
        /// online.
        /// </summary>
        public SystemProbeEntity(string hostname, string description, string userName, string password, string path) : this()
        {
            m_HostName = hostname;
            m_Description = description;
            m_UserName = userName;
            m_Password = password;
            m_Path = path;
            m_LastActivity = null;
            m_IsOffline = false;
        }

        /// <summary>
        /// Leaves out the user name, password, path and status fields: ID 1 with host "probe01" and
        /// description "lab" gives "SystemProbe;1;probe01;lab".
        /// </summary>
        public override string ToString()
        {
            return "SystemProbe;" + m_nID + ";" + m_HostName + ";" + m_Description;
        }
        /// <summary>
        /// The int ID is boxed as a long, the same key shape the other ID-keyed entities return.
        /// </summary>
        public override object GetEntityKey()
        {
            return (long)m_nID;
        }
    }
}
