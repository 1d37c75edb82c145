/*
 * Describes one camera model's vendor data as a data contract with every member required:
 * manufacturer number, device type, channel count, model name, firmware and maximum resolution.
 * Its single constructor takes every value and sets the entity type, and GetEntityKey returns the
 * ID widened to long.
 */
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public class CameraVendorInformationEntity : Entity
    {
        #region Fields
        /// <summary>
        /// Protected, like the model name and firmware, so derived types can set these fields
        /// directly without going through the properties.
        /// </summary>
        protected int m_nID;
        private int m_Manufacture;
        private Enums.CameraDeviceType m_DeviceType;
        /// <summary>
        /// A short, so channel counts above 32767 cannot be held, unlike the int? used for channels
        /// on AllowedComponentEntity.
        /// </summary>
        private short m_NumberOfChannels;
        protected string m_ModelName;
        protected string m_Firmware;
        private string m_MaxResolution;
        #endregion

        /// <summary>
        /// The only constructor, so creating an instance in code needs all seven values. Each is
        /// stored as given with no checks.
        /// </summary>
        public CameraVendorInformationEntity(int id, int manufacture, Enums.CameraDeviceType deviceType, short numberOfChannels, string modelName, string firmware, string maxResolution)
        {
            m_EntityType = Enums.EntityTypes.CameraVendorInformation;
            m_nID = id;
            m_Manufacture = manufacture;
            m_DeviceType = deviceType;
            m_ModelName = modelName;
            m_NumberOfChannels = numberOfChannels;
            m_Firmware = firmware;
            m_MaxResolution = maxResolution;
        }

        #region Properties
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }
        [DataMember(IsRequired = true)]
        public int Manufacture
        {
            get { return m_Manufacture; }
            set { m_Manufacture = value; }
        }

        [DataMember(IsRequired = true)]
        public short NumberOfChannels
        {
            get { return m_NumberOfChannels; }
            set { m_NumberOfChannels = value; }
        }

        [DataMember(IsRequired = true)]
        public Enums.CameraDeviceType DeviceType
        {
            get { return m_DeviceType; }
            set { m_DeviceType = value; }
        }
        [DataMember(IsRequired = true)]
        public string ModelName
        {
            get { return m_ModelName; }
            set { m_ModelName = value; }
        }
        [DataMember(IsRequired = true)]
        public string Firmware
        {
            get { return m_Firmware; }
            set { m_Firmware = value; }
        }
        [DataMember(IsRequired = true)]
        public string MaxResolution
        {
            get { return m_MaxResolution; }
            set { m_MaxResolution = value; }
        }
        #endregion

        /// <summary>
        /// The ID is boxed as long, matching AllowedComponentEntity and ComponentTypeEntity.
        /// </summary>
        public override object GetEntityKey()
        {
            return (long)m_nID;
        }
    }
}
