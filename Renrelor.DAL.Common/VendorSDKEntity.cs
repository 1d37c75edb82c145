/*
 * Carries one vendor's device command strings as a data contract. There are three query groups
 * (model name, host name and firmware), each made of a prefix, a suffix and a response string.
 * These are followed by single strings for restart, factory default, user name, privacy mask,
 * configuration, resolution, bitrate, frame rate, PTZ and firmware update. The class only stores
 * these values: nothing here builds a request or reads a reply, so what each string means is
 * decided by the code that uses it. The full constructor chains to the parameterless one for the
 * entity type, then copies its twenty arguments.
 */
using System.Runtime.Serialization;
using static Renrelor.DAL.Common.Enums;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// Vendor command set. Each query (model name, host name, firmware) has a prefix and suffix
    /// around the request and a response field used with the reply; the other strings hold device
    /// actions and settings commands.
    /// </summary>
    [DataContract]
    public class VendorSDKEntity : Entity
    {
        #region serializable members
        /// <summary>
        /// Protected, so subclasses can set fields directly, skipping the properties; VendorId
        /// alone is private.
        /// </summary>
        protected int m_nID;
        /// <summary>
        /// Private, unlike the fields around it, so a subclass can change the vendor link only
        /// through the VendorId property.
        /// </summary>
        private int m_nVendorId;
        protected string m_ModelNamePrefix;
        protected string m_ModelNameSuffix;
        protected string m_ModelNameResponse;
        protected string m_HostnamePrefix;
        protected string m_HostnameSuffix;
        protected string m_HostnameResponse;
        protected string m_FirmwarePrefix;
        protected string m_FirmwareSuffix;
        protected string m_FirmwareResponse;
        protected string m_Restart;
        protected string m_FactoryDefault;
        protected string m_UserName;
        protected string m_PrivacyMask;
        protected string m_ConfigurationCommands;
        protected string m_ResolutionUpdate;
        protected string m_BitrateUpdate;
        protected string m_FpsUpdate;
        protected string m_PTZCommands;
        protected string m_FirmwareUpdate;
        #endregion serializable members

        /// <summary>
        /// Neither constructor assigns this, so it stays zero until set here or through the
        /// protected field.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        }

        /// <summary>
        /// Unlike ID, this value comes from the full constructor. An entity built that way has a
        /// vendor id while its own key is still zero.
        /// </summary>
        [DataMember(IsRequired = true)]
        public int VendorId
        {
            get { return this.m_nVendorId; }
            set { this.m_nVendorId = value; }
        }

        /// <summary>
        /// First of the three model-name strings. Like every member here it is marked required, so
        /// it must be present in the serialized data even when a vendor has no such query and the
        /// value is null.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string ModelNamePrefix
        {
            get { return this.m_ModelNamePrefix; }
            set { this.m_ModelNamePrefix = value; }
        }

        [DataMember(IsRequired = true)]
        public string ModelNameSuffix
        {
            get { return this.m_ModelNameSuffix; }
            set { this.m_ModelNameSuffix = value; }
        }

        [DataMember(IsRequired = true)]
        public string ModelNameResponse
        {
            get { return this.m_ModelNameResponse; }
            set { this.m_ModelNameResponse = value; }
        }

        /// <summary>
        /// The host-name group has the same prefix, suffix and response layout as the model-name
        /// and firmware groups. Keep all three groups in step when changing one.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string HostnamePrefix
        {
            get { return this.m_HostnamePrefix; }
            set { this.m_HostnamePrefix = value; }
        }

        [DataMember(IsRequired = true)]
        public string HostnameSuffix
        {
            get { return this.m_HostnameSuffix; }
            set { this.m_HostnameSuffix = value; }
        }

        [DataMember(IsRequired = true)]
        public string HostnameResponse
        {
            get { return this.m_HostnameResponse; }
            set { this.m_HostnameResponse = value; }
        }

        [DataMember(IsRequired = true)]
        public string FirmwarePrefix
        {
            get { return this.m_FirmwarePrefix; }
            set { this.m_FirmwarePrefix = value; }
        }

        [DataMember(IsRequired = true)]
        public string FirmwareSuffix
        {
            get { return this.m_FirmwareSuffix; }
            set { this.m_FirmwareSuffix = value; }
        }

        [DataMember(IsRequired = true)]
        public string FirmwareResponse
        {
            get { return this.m_FirmwareResponse; }
            set { this.m_FirmwareResponse = value; }
        }

        /// <summary>
        /// From here on each action or setting is a single string with no prefix, suffix or
        /// response partner.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string Restart
        {
            get { return this.m_Restart; }
            set { this.m_Restart = value; }
        }

        [DataMember(IsRequired = true)]
        public string FactoryDefault
        {
            get { return this.m_FactoryDefault; }
            set { this.m_FactoryDefault = value; }
        }

        [DataMember(IsRequired = true)]
        public string UserName
        {
            get { return this.m_UserName; }
            set { this.m_UserName = value; }
        }

        [DataMember(IsRequired = true)]
        public string PrivacyMask
        {
            get { return this.m_PrivacyMask; }
            set { this.m_PrivacyMask = value; }
        }

        [DataMember(IsRequired = true)]
        public string ConfigurationCommands
        {
            get { return this.m_ConfigurationCommands; }
            set { this.m_ConfigurationCommands = value; }
        }

        [DataMember(IsRequired = true)]
        public string ResolutionUpdate
        {
            get { return this.m_ResolutionUpdate; }
            set { this.m_ResolutionUpdate = value; }
        }

        [DataMember(IsRequired = true)]
        public string BitrateUpdate
        {
            get { return this.m_BitrateUpdate; }
            set { this.m_BitrateUpdate = value; }
        }

        [DataMember(IsRequired = true)]
        public string FpsUpdate
        {
            get { return this.m_FpsUpdate; }
            set { this.m_FpsUpdate = value; }
        }

        [DataMember(IsRequired = true)]
        public string PTZCommands
        {
            get { return this.m_PTZCommands; }
            set { this.m_PTZCommands = value; }
        }

        [DataMember(IsRequired = true)]
        public string FirmwareUpdate
        {
            get { return this.m_FirmwareUpdate; }
            set { this.m_FirmwareUpdate = value; }
        }

        /// <summary>
        /// Only the entity type is set. Every string stays null and both numbers stay zero until
        /// assigned.
        /// </summary>
        public VendorSDKEntity()
        {
            m_EntityType = EntityTypes.VendorSDK;
        }

        /// <summary>
        /// Leaves ID at zero; the entity type comes from the parameterless constructor.
        /// Arguments run in the same order as the fields, so keep them aligned when adding one.
        /// </summary>
        public VendorSDKEntity(int vendorId,
            string modelNamePrefix,
            string modelNameSuffix,
            string modelNameResponse,
            string hostnamePrefix,
            string hostnameSuffix,
            string hostnameResponse,
            string firmwarePrefix,
            string firmwareSuffix,
            string firmwareResponse,
            string restart,
            string factoryDefault,
            string userName,
            string privacyMask,
            string configurationCommands,
            string resolutionUpdate,
            string bitrateUpdate,
            string fpsUpdate,
            string ptzCommands,
            string firmwareUpdate) : this()
        {
            // Each field is copied straight from its argument with no trimming, defaults or null
            // checks, so a null or empty argument is stored as is.
            m_nVendorId = vendorId;
            m_ModelNamePrefix = modelNamePrefix;
            m_ModelNameSuffix = modelNameSuffix;
            m_ModelNameResponse = modelNameResponse;
            m_HostnamePrefix = hostnamePrefix;
            m_HostnameSuffix = hostnameSuffix;
            m_HostnameResponse = hostnameResponse;
            m_FirmwarePrefix = firmwarePrefix;
            m_FirmwareSuffix = firmwareSuffix;
            m_FirmwareResponse = firmwareResponse;
            m_Restart = restart;
            m_FactoryDefault = factoryDefault;
            m_UserName = userName;
            m_PrivacyMask = privacyMask;
            m_ConfigurationCommands = configurationCommands;
            m_ResolutionUpdate = resolutionUpdate;
            m_BitrateUpdate = bitrateUpdate;
            m_FpsUpdate = fpsUpdate;
            m_PTZCommands = ptzCommands;
            m_FirmwareUpdate = firmwareUpdate;
        }

        override public object GetEntityKey()
        {
            // A boxed long never equals a boxed int of the same number. Widening keeps this key
            // the same type as the keys of the other int-ID entities here, so keys compared as
            // objects can match.
            return  (long)m_nID;
        }
    }
}
