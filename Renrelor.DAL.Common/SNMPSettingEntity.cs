/*
 * Holds one SNMP configuration: a master switch, switches for versions 1, 2 and 3, public read and
 * write flags, the SNMP and trap ports, a security method number, and a user name, password and
 * key. The full constructor stores the flags and numbers as given and passes the three text
 * credentials through Encryptor.DecryptTextWithExtraKey, while the parameterless one sets only the
 * entity type. Every member is required in the data contract, and GetEntityKey returns Id as a
 * boxed int.
 */
using System.Runtime.Serialization;
using Renrelor.DAL.Common.Base;
namespace Renrelor.DAL.Common
{
    [DataContract]
    public class SNMPSettingEntity : Entity
    {
        #region Fields
        private int m_Id;
        /// <summary>
        /// Nothing here makes the per-version flags depend on Enabled. Each flag is stored and read
        /// on its own.
        /// </summary>
        private bool m_Enabled;
        private bool m_SNMPV1Enabled;
        private bool m_SNMPV2Enabled;
        private bool m_PublicRead;
        private bool m_PublicWrite;
        /// <summary>
        /// Ports are plain ints with no range check, so values outside 0 to 65535 pass through
        /// unchanged.
        /// </summary>
        private int m_SNMPPort;
        private int m_TrapPort;
        private bool m_SNMPV3Enabled;
        /// <summary>
        /// Kept as a raw int. This class gives it no meaning and does not validate it.
        /// </summary>
        private int m_SecurityMethod;
        private string m_UserName;
        private string m_Password;
        private string m_EncryptionKey;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the credentials null, every flag false and both ports 0.
        /// </summary>
        public SNMPSettingEntity() { m_EntityType = Enums.EntityTypes.SNMPSetting; }
        public SNMPSettingEntity(int id, bool enabled, bool snmpV1Enabled, bool snmpV2Enabled, bool publicRead, 
            bool publicWrite, int snmpPort, int trapPort, bool snmpV3Enabled, int securityMethod, string userName, string password, string encryptionKey)
        {
            m_EntityType = Enums.EntityTypes.SNMPSetting;
            m_Id = id;
            m_Enabled = enabled;
            m_SNMPV1Enabled = snmpV1Enabled;
            m_SNMPV2Enabled = snmpV2Enabled;
            m_PublicRead = publicRead;
            m_PublicWrite = publicWrite;
            m_SNMPPort = snmpPort;
            m_TrapPort = trapPort;
            m_SNMPV3Enabled = snmpV3Enabled;
            m_SecurityMethod = securityMethod;
            // Only these three arguments go through Encryptor. The properties below assign
            // directly, so a value set through them is stored exactly as passed.
            m_UserName = Encryptor.DecryptTextWithExtraKey(userName);
            m_Password = Encryptor.DecryptTextWithExtraKey(password);
            m_EncryptionKey = Encryptor.DecryptTextWithExtraKey(encryptionKey);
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
        public bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
        [DataMember(IsRequired = true)]
        public bool SNMPV1Enabled
        {
            get { return m_SNMPV1Enabled; }
            set { m_SNMPV1Enabled = value; }
        }
        [DataMember(IsRequired = true)]
        public bool SNMPV2Enabled
        {
            get { return m_SNMPV2Enabled; }
            set { m_SNMPV2Enabled = value; }
        }
        [DataMember(IsRequired = true)]
        public bool PublicRead
        {
            get { return m_PublicRead; }
            set { m_PublicRead = value; }
        }
        [DataMember(IsRequired = true)]
        public bool PublicWrite
        {
            get { return m_PublicWrite; }
            set { m_PublicWrite = value; }
        }
        [DataMember(IsRequired = true)]
        public int SNMPPort
        {
            get { return m_SNMPPort; }
            set { m_SNMPPort = value; }
        }
        [DataMember(IsRequired = true)]
        public int TrapPort
        {
            get { return m_TrapPort; }
            set { m_TrapPort = value; }
        }
        [DataMember(IsRequired = true)]
        public bool SNMPV3Enabled
        {
            get { return m_SNMPV3Enabled; }
            set { m_SNMPV3Enabled = value; }
        }
        [DataMember(IsRequired = true)]
        public int SecurityMethod
        {
            get { return m_SecurityMethod; }
            set { m_SecurityMethod = value; }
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
        public string EncryptionKey
        {
            get { return m_EncryptionKey; }
            set { m_EncryptionKey = value; }
        }
        #endregion

        #region Ovveride Functions
        /// <summary>
        /// Tag plus Id. For example, Id 1 gives SNMPSetting;1, and no credential text is included.
        /// </summary>
        public override string ToString()
        {
            return "SNMPSetting;" + m_Id;
        }

        public override object GetEntityKey()
        {
            return m_Id;
        }
        #endregion
    }
}
