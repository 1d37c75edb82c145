/*
 * Holds one network component's identity, map position, discovery details, throughput counters and
 * monitoring switches as a data contract whose serialized members are all marked required, so a
 * serialized copy must carry each of them. Both constructors set the entity type, the second by
 * chaining to the first, and the second also starts both throughput counters at zero.
 * ComponentImage is worked out on each read from ComponentType and LastThroughput into a WPF pack
 * URI for a map icon. It has no DataMember attribute, so it is not part of the contract.
 * GetEntityKey exposes the integer ID widened to long.
 */
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    /// <summary>
    /// With DataContract only members marked DataMember are serialized, and IsRequired = true on
    /// each of them makes deserialization fail when that member is absent from the incoming data.
    /// </summary>
    [DataContract]
    public class AllowedComponentEntity : Entity
    {
        #region Fields
        /// <summary>
        /// Backing store for ID and the value GetEntityKey returns as a long. Neither constructor
        /// sets it, so it stays 0 until assigned.
        /// </summary>
        private int m_nID;
        private string m_IPAddress;
        private string m_MAC;
        /// <summary>
        /// Map coordinates are stored as given with no range check, and both start at 0.0 in either
        /// constructor.
        /// </summary>
        private double m_PointX;
        private double m_PointY;
        /// <summary>
        /// Held as a plain int and matched in ComponentImage against Enums.AllowedComponentType
        /// values cast to int. Any number outside those cases falls to the Unclassified icon.
        /// </summary>
        private int m_ComponentType;
        private string m_Hostname;
        private string m_OS;
        /// <summary>
        /// Vendor and NumberOfChannels are nullable, so null here means no value was set, which is
        /// distinct from 0.
        /// </summary>
        private int? m_Vendor;
        private string m_Firmware;
        private int? m_NumberOfChannels;
        private string m_ModelName;
        private string m_DeviceType;
        private DateTime m_LastUpdate;
        /// <summary>
        /// ComponentImage treats exactly 0 as offline. Any other value, negative ones included,
        /// gives the online icon.
        /// </summary>
        private long m_LastThroughput;
        private long m_TotalDayThroughput;
        private bool m_HasIncompleteProfile;
        private bool m_LicenseEnable;
        private bool m_SNMPEnable;
        private bool m_SysLogEnable;
        private bool m_WMIEnable;
        private bool m_EvenLogEnable;
        private bool m_IsLicenseValid;
        private string m_UserDefinedName;
        private string m_VendorName;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets only the entity type. Every other field keeps its default, including LastThroughput
        /// 0, so ComponentImage reports the offline icon until throughput is set.
        /// </summary>
        public AllowedComponentEntity()
        {
            m_EntityType = Enums.EntityTypes.AllowedComponent;
        }

        /// <summary>
        /// Chaining to this() is what sets the entity type here. The zero and false assignments
        /// match the defaults and leave a new component showing offline and unlicensed until its
        /// values are updated.
        /// </summary>
        public AllowedComponentEntity(string ipAddress, int componentType, DateTime lastUpdate) : this()
        {
            m_IPAddress = ipAddress;
            m_ComponentType = componentType;
            m_LastUpdate = lastUpdate;
            m_LastThroughput = 0;
            m_TotalDayThroughput = 0;
            m_HasIncompleteProfile = false;
            m_LicenseEnable = false;
        }
        #endregion

        #region Properties
        [DataMember(IsRequired = true)]
        public int ID
        {
            get { return m_nID; }
            set { m_nID = value; }
        }
        [DataMember(IsRequired = true)]
        public string IPAddress
        {
            get { return m_IPAddress; }
            set { m_IPAddress = value; }
        }
        [DataMember(IsRequired = true)]
        public string MAC
        {
            get { return m_MAC; }
            set { m_MAC = value; }
        }
        [DataMember(IsRequired = true)]
        public double PointX
        {
            get { return m_PointX; }
            set { m_PointX = value; }
        }
        [DataMember(IsRequired = true)]
        public double PointY
        {
            get { return m_PointY; }
            set { m_PointY = value; }
        }
        [DataMember(IsRequired = true)]
        public int ComponentType
        {
            get { return m_ComponentType; }
            set { m_ComponentType = value; }
        }
        [DataMember(IsRequired = true)]
        public string Hostname
        {
            get { return m_Hostname; }
            set { m_Hostname = value; }
        }
        [DataMember(IsRequired = true)]
        public string OS
        {
            get { return m_OS; }
            set { m_OS = value; }
        }
        [DataMember(IsRequired = true)]
        public int? Vendor
        {
            get { return m_Vendor; }
            set { m_Vendor = value; }
        }
        [DataMember(IsRequired = true)]
        public string Firmware
        {
            get { return m_Firmware; }
            set { m_Firmware = value; }
        }
        [DataMember(IsRequired = true)]
        public int? NumberOfChannels
        {
            get { return m_NumberOfChannels; }
            set { m_NumberOfChannels = value; }
        }
        [DataMember(IsRequired = true)]
        public string ModelName
        {
            get { return m_ModelName; }
            set { m_ModelName = value; }
        }
        [DataMember(IsRequired = true)]
        public string DeviceType
        {
            get { return m_DeviceType; }
            set { m_DeviceType = value; }
        }
        /// <summary>
        /// The only timestamp the three-argument constructor supplies. After the parameterless
        /// constructor it stays DateTime.MinValue.
        /// </summary>
        [DataMember(IsRequired = true)]
        public DateTime LastUpdate
        {
            get { return m_LastUpdate; }
            set { m_LastUpdate = value; }
        }
        /// <summary>
        /// Nothing in this class updates the counter on its own; it changes only through this
        /// setter or the constructor, yet ComponentImage reads it on every call.
        /// </summary>
        [DataMember(IsRequired = true)]
        public long LastThroughput
        {
            get { return m_LastThroughput; }
            set { m_LastThroughput = value; }
        }
        [DataMember(IsRequired = true)]
        public long TotalDayThroughput
        {
            get { return m_TotalDayThroughput; }
            set { m_TotalDayThroughput = value; }
        }
        [DataMember(IsRequired = true)]
        public bool HasIncompleteProfile
        {
            get { return m_HasIncompleteProfile; }
            set { m_HasIncompleteProfile = value; }
        }
        [DataMember(IsRequired = true)]
        public bool LicenseEnable
        {
            get { return m_LicenseEnable; }
            set { m_LicenseEnable = value; }
        }
        [DataMember(IsRequired = true)]
        public bool SNMPEnable
        {
            get { return m_SNMPEnable; }
            set { m_SNMPEnable = value; }
        }
        [DataMember(IsRequired = true)]
        public bool SysLogEnable
        {
            get { return m_SysLogEnable; }
            set { m_SysLogEnable = value; }
        }
        [DataMember(IsRequired = true)]
        public bool WMIEnable
        {
            get { return m_WMIEnable; }
            set { m_WMIEnable = value; }
        }
        [DataMember(IsRequired = true)]
        public bool EvenLogEnable
        {
            get { return m_EvenLogEnable; }
            set { m_EvenLogEnable = value; }
        }
        [DataMember(IsRequired = true)]
        public bool IsLicenseValid
        {
            get { return m_IsLicenseValid; }
            set { m_IsLicenseValid = value; }
        }
        [DataMember(IsRequired = true)]
        public string UserDefinedName
        {
            get { return m_UserDefinedName; }
            set { m_UserDefinedName = value; }
        }
        /// <summary>
        /// Computed on each read, with no setter and no DataMember, so it is never serialized and
        /// always reflects the current ComponentType and LastThroughput.
        /// </summary>
        public string ComponentImage
        {
            get
            {
                // Stays empty for a component with traffic, so the online file name carries no
                // suffix.
                string suffix = string.Empty;
                // Example: a Camera with LastThroughput 0 yields
                // .../Images/Map/CamerasOffline.png, while with 1500 it yields
                // .../Images/Map/Cameras.png.
                if (LastThroughput == 0)
                {
                    suffix = "Offline";
                }
                // Each case returns a fixed file stem plus the suffix. Stems do not always repeat
                // the enum name (Camera maps to Cameras, Server to ServerIcon, IP_Speaker to
                // IPSpeakers), so a new image file must match its stem exactly, with and without
                // Offline.
                switch (ComponentType)
                {
                    case (int)Enums.AllowedComponentType.Camera:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/Cameras{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Mass_Storage:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/Storage{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Server:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/ServerIcon{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Switch:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/SwitchIcon{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Client:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/ClientIcon{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Unknown_PC:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/UnknownPC{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Engineering_Station:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/EngineeringStation{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Printer:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/Printer{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Access_Control_Edge_Device:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/AccessControlEdgeDevice{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Access_Control_Server:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/AccessControlServer{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Access_Control_Client:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/AccessControlClient{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Intrusive_Alarm_System:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/IntrusiveAlarmSystem{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Link_Port:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/LinkPort{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Hot_Spot:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/HotSpot{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.IP_Intercom:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/IPIntercom{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.IP_Phone:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/IPPhone{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.IP_Speaker:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/IPSpeakers{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Mobile_Phone:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/MobilePhone{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Wifi_Router:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/WifiRouter{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Radar:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/Radar{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.PLC:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/PLC{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.UPS:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/UPS{0}.png", suffix);
                    case (int)Enums.AllowedComponentType.Violation:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/Violation{0}.png", suffix);
                    // Any ComponentType with no case above, including numbers outside the enum,
                    // gets the Unclassified icon under the same offline rule.
                    default:
                        return string.Format("pack://application:,,,/CommonUI;component/Images/Map/Unclassified{0}.png", suffix);
                }
            }
        }
        /// <summary>
        /// Text vendor name kept beside the nullable numeric Vendor. Nothing in this class keeps
        /// the two in step.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string VendorName
        {
            get { return m_VendorName; }
            set { m_VendorName = value; }
        }
        #endregion

        #region Ovveride Functions
        public override string ToString()
        {
            return "AllowedComponent;" + m_nID + ";" + m_IPAddress + ";" + m_MAC;
        }

        /// <summary>
        /// Boxes the ID as a long, so Equals against a boxed int of the same number returns false.
        /// </summary>
        public override object GetEntityKey()
        {
            return (long)m_nID;
        }
        #endregion
    }
}
