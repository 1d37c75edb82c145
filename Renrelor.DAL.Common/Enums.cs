/*
 * Holds the enumerations shared by the data-access code, plus converters between some of them and
 * display text. GetTableName turns an EntityTypes value into a table name with spaces. The two
 * ConvertCatgories overloads translate between Catgories values and their display strings in both
 * directions. Most of these enums give every member an explicit number. Where a member has none,
 * it takes the previous value plus one, so its position fixes its number.
 */
using System;
using System.Runtime.Serialization;

namespace Renrelor.DAL.Common
{
    [DataContract]
    public static class Enums
    {
        /// <summary>
        /// Values after UNKNOWN = 0 are implicit: AllowedComponent is 1, Protocol 15, Protector 34
        /// and Version 43. Adding or reordering a member before Version shifts every later number,
        /// which changes what any stored or cast integer means. AllTableChanged is pinned at 1001
        /// and does not move.
        /// </summary>
        public enum EntityTypes
        {
            UNKNOWN = 0,
            AllowedComponent,
            ComponentType,
            DashboardException,
            Event,
            Exception,
            ExceptionComment,
            GeneralSetting,
            IncompleteProfile,
            KnownMAC,
            License,
            NetworkRange,
            NetworkTraffic,
            Notification,
            ProfileTrafficCounter, 
            Protocol,
            ReferenceProfileEvents,
            SecurityGroup,
            SecurityUser,
            SystemProbe,
            SystemThroughput,
            TempProfileTrafficCounter,
            TopData,
            UserDefinedRule,
            VendorSDK,
            VendorType,
            CameraVendorInformation,
            LastNetworkTraffic,
            TCPCommunication,
            SerialCommunication,
            NGSConfiguration,
            SwitchConfiguration,
            SwitchEvent,
            SwitchMAC,
            Protector,            
            USBConfiguration,
            SNMPMIB,
            SNMPSetting,
            SysLogSetting,
            WMISetting,
            WindowsEventLog,
            Invalid,
            None,
            Version,

            // All table changed
            AllTableChanged = 1001,

        }

       /// <summary>
       /// Maps each EntityTypes value to a display name with spaces. UNKNOWN, Protector,
       /// USBConfiguration, Invalid, None and Version have no case, so they fall to default and
       /// return "UNKNOWN", as does any integer outside the enum cast to it. A newly added member
       /// also returns "UNKNOWN" until it gets its own case.
       /// </summary>
       public static string GetTableName(EntityTypes tableID)
        {
            string tblName;
            switch (tableID)
            {
                case EntityTypes.Protocol:
                    tblName = "Protocols";
                    break;
               // The names are returned exactly as written, including this one and "Temp
               // ProfileTraffic Counter" below, so anything comparing table names must use these
               // exact strings.
               case EntityTypes.ReferenceProfileEvents:
                    tblName = "Reference ProfileEvents";
                    break;
                case EntityTypes.IncompleteProfile:
                    tblName = "Incomplete Profile";
                    break;
                case EntityTypes.Exception:
                    tblName = "Exception";
                    break;
                case EntityTypes.DashboardException:
                    tblName = "Dashboard Exception";
                    break;
                case EntityTypes.ExceptionComment:
                    tblName = "Exception Comment";
                    break;
                case EntityTypes.Event:
                    tblName = "Event";
                    break;
                case EntityTypes.UserDefinedRule:
                    tblName = "User Defined Rule";
                    break;
                case EntityTypes.Notification:
                    tblName = "Notification";
                    break;
                case EntityTypes.LastNetworkTraffic:
                    tblName = "Last Network Traffic";
                    break;
                case EntityTypes.NetworkTraffic:
                    tblName = "Network Traffic";
                    break;                              
                case EntityTypes.KnownMAC:
                    tblName = "Known MAC";
                    break;
                case EntityTypes.SNMPMIB:
                    tblName = "SNMP MIB";
                    break;
                case EntityTypes.SNMPSetting:
                    tblName = "SNMP Setting";
                    break;
                case EntityTypes.SysLogSetting:
                    tblName = "SysLog Setting";
                    break;
                case EntityTypes.WMISetting:
                    tblName = "WMI Setting";
                    break;
                case EntityTypes.WindowsEventLog:
                    tblName = "Windows Event Log";
                    break;
                case EntityTypes.GeneralSetting:
                    tblName = "General Setting";
                    break;
                case EntityTypes.AllowedComponent:
                    tblName = "Allowed Component";
                    break;
                case EntityTypes.ComponentType:
                    tblName = "Component Type";
                    break;
                case EntityTypes.CameraVendorInformation:
                    tblName = "Camera Vendor Information";
                    break;
                case EntityTypes.VendorType:
                    tblName = "Vendor Type";
                    break;
                case EntityTypes.VendorSDK:
                    tblName = "Vendor SDK";
                    break;
                case EntityTypes.SystemProbe:
                    tblName = "System Probe";
                    break;
                case EntityTypes.SerialCommunication:
                    tblName = "Serial Communication";
                    break;
                case EntityTypes.TCPCommunication:
                    tblName = "TCP Communication";
                    break;
                case EntityTypes.NGSConfiguration:
                    tblName = "NGS Configuration";
                    break;
                case EntityTypes.SwitchConfiguration:
                    tblName = "Switch Configuration";
                    break;
                case EntityTypes.SwitchEvent:
                    tblName = "Switch Event";
                    break;
                case EntityTypes.SwitchMAC:
                    tblName = "Switch MAC";
                    break;
                case EntityTypes.SecurityGroup:
                    tblName = "Security Group";
                    break;
                case EntityTypes.SecurityUser:
                    tblName = "Security User";
                    break;
                case EntityTypes.License:
                    tblName = "License";
                    break;
                case EntityTypes.TopData:
                    tblName = "Top Data";
                    break;
                case EntityTypes.SystemThroughput:
                    tblName = "System Throughput";
                    break;
                case EntityTypes.NetworkRange:
                    tblName = "Network Range";
                    break;
                case EntityTypes.ProfileTrafficCounter:
                    tblName = "Profile Traffic Counter";
                    break;
                case EntityTypes.TempProfileTrafficCounter:
                    tblName = "Temp ProfileTraffic Counter";
                    break;
                // This is the only case whose value lies outside the consecutive range of the
                // enum.
                case EntityTypes.AllTableChanged:
                    tblName = "All Table Changed";
                    break;
                default:
                    tblName = "UNKNOWN";
                    break;
            }
            return tblName;
        }

        /// <summary>
        /// The ComponentType ids of AllowedComponentEntity, in the order ComponentImage lists them.
        /// </summary>
        public enum AllowedComponentType : int
        {
            Camera = 1,
            /// <summary>
            /// Values count up from Camera = 1: Mass_Storage is 2, Server 3, Switch 4, and so on
            /// through Violation 23. Because the numbers are ids, inserting a member before the end
            /// renumbers every id after it.
            /// </summary>
            Mass_Storage,
            Server,
            Switch,
            Client,
            Unknown_PC,
            Engineering_Station,
            Printer,
            Access_Control_Edge_Device,
            Access_Control_Server,
            Access_Control_Client,
            Intrusive_Alarm_System,
            Link_Port,
            Hot_Spot,
            IP_Intercom,
            IP_Phone,
            IP_Speaker,
            Mobile_Phone,
            Wifi_Router,
            Radar,
            PLC,
            UPS,
            Violation
        }

        /// <summary>
        /// The names some callers give to AllowedComponentType ids: a camera, and a video
        /// recorder, which is a server.
        /// </summary>
        public enum ComponentTypes : int
        {
            /// <summary>
            /// IpCamera and IpCameraSelf share the value 1, so they compare equal. Turning 1 into
            /// text, for example with ToString, may yield either name. VideoRecorder is 3, the
            /// Server id.
            /// </summary>
            IpCamera = AllowedComponentType.Camera,
            IpCameraSelf = AllowedComponentType.Camera,
            VideoRecorder = AllowedComponentType.Server
        }

        /// <summary>
        /// Vendor ids of the VendorType table, as ComponentIdWithVendor gives them.
        /// </summary>
        public enum Camera_vendors : int
        {
            Axis = 1001,
            Avigilon = 1018,
            Milestone = 1033
        }

        /// <summary>
        /// Permission ids from 1 to 11, each written out, so reordering the members leaves every id
        /// unchanged.
        /// </summary>
        public enum SecurityPermissions : int
        {
            DiscoveryElements = 1,
            Configuration = 2,            
            ExceptionAddComments = 3,
            ExceptionChangeStatus = 4,
            ModifyElementProperties = 5,
            DeleteElement = 6,
            AllowEvent = 7,
            DeleteEvent = 8,
            BuildNewRefProfile = 9,
            ShowRefProfile = 10,
            SwtichPortControl = 11
        }

        /// <summary>
        /// The values compare as integers in the order Info &lt; Warning &lt; Error.
        /// </summary>
        public enum Severity : int
        {
            Info = 1,
            Warning = 2,
            Error = 3
        }

        public enum Status : int
        {
            New = 1,
            Open = 2,
            Close = 3,
            /// <summary>
            /// A query value only: New or Open.
            /// </summary>
            NewOpen = 4
        }

        /// <summary>
        /// Values are implicit, from Unknown = 0 to Info_Disclosure = 17. So default(Catgories) is
        /// Unknown, the same value both converters below fall back to.
        /// </summary>
        public enum Catgories : int
        {
            Unknown,
            Video,
            Events,            
            Configuration,
            Maintenance,
            Communication,
            Discovery,
            PTZActivity,            
            RemoteConnection,
            FileSharing,
            Multicast,
            Broadcast,
            Comand,
            Alarm,
            Protocol_Weakness,
            Remote,
            Attack,
            Info_Disclosure
        }

        /// <summary>
        /// Turns a category into its display text. It splits compound names (PTZActivity gives "PTZ
        /// Activity") and spells Comand as "Command". Unknown, and any value without a case, give
        /// "Unknown". Each string returned here maps back to the same value through the string
        /// overload below.
        /// </summary>
        public static string ConvertCatgories(Catgories category)
        {
            switch (category)
            {
                case Catgories.Video:
                    return "Video";
                case Catgories.Events:
                    return "Events";
                case Catgories.Configuration:
                    return "Configuration";
                case Catgories.Maintenance:
                    return "Maintenance";
                case Catgories.Communication:
                    return "Communication";
                case Catgories.Discovery:
                    return "Discovery";
                case Catgories.PTZActivity:
                    return "PTZ Activity";
                case Catgories.RemoteConnection:
                    return "Remote Connection";
                case Catgories.FileSharing:
                    return "File Sharing";
                case Catgories.Multicast:
                    return "Multicast";
                case Catgories.Broadcast:
                    return "Broadcast";
                case Catgories.Comand:
                    return "Command";
                case Catgories.Alarm:
                    return "Alarm";
                case Catgories.Protocol_Weakness:
                    return "Protocol Weakness";
                case Catgories.Remote:
                    return "Remote";
                case Catgories.Attack:
                    return "Attack";
                case Catgories.Info_Disclosure:
                    return "Info Disclosure";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Inverse of the overload above. Matching is exact and case-sensitive, so "video" or
        /// "PTZActivity" gives Unknown. A null string matches no case and also gives Unknown.
        /// </summary>
        public static Catgories ConvertCatgories(string category)
        {
            switch (category)
            {
                case "Video":
                    return Catgories.Video;
                case "Events":
                    return Catgories.Events;                                          
                case "Configuration":
                    return Catgories.Configuration;
                case "Maintenance":
                    return Catgories.Maintenance;
                case "Communication":
                    return Catgories.Communication;
                case "Discovery":
                    return Catgories.Discovery;
                case "PTZ Activity":
                    return Catgories.PTZActivity;
                case "Remote Connection":
                    return Catgories.RemoteConnection;
                case "File Sharing":
                    return Catgories.FileSharing;
                case "Multicast":
                    return Catgories.Multicast;
                case "Broadcast":
                    return Catgories.Broadcast;
                case "Command":
                    return Catgories.Comand;
                case "Alarm":
                    return Catgories.Alarm;
                case "Protocol Weakness":
                    return Catgories.Protocol_Weakness;
                case "Remote":
                    return Catgories.Remote;
                case "Attack":
                    return Catgories.Attack;
                case "Info Disclosure":
                    return Catgories.Info_Disclosure;
                default:
                    return Catgories.Unknown;
            }
        }

        /// <summary>
        /// NewDevice and NewMAC are pinned at 1 and 2, and the rest count on from there. So 0 names
        /// no member, and default(EventTypes) is not a defined event type.
        /// </summary>
        public enum EventTypes : int
        {
            /// <summary>
            /// New device has appeared
            /// </summary>
            NewDevice = 1,
            /// <summary>
            /// New MAC address may point on a camera replacement
            /// </summary>
            NewMAC = 2,
            /// <summary>
            /// Camera was restarted
            /// </summary>
            ElementRestart,
            /// <summary>
            /// NABU observed an increasing of camera bit rate
            /// </summary>
            BitrateIncrease,
            /// <summary>
           /// NABU observed an increasing flows
           /// </summary>
            FlowsIncrease,
            /// <summary>
            /// New L7 protocol appeared for camera
            /// </summary>
            NewL7Protocol,
            /// <summary>
            /// New connection to camera
            /// </summary>
            NewElementConnection,            
            
            /// <summary>
            /// End of profile learning stage but profile have not stabilized
            /// </summary>
            IncompleteProfileException,
            /// <summary>
            /// User defined rule exception
            /// </summary>
            UserDefinedException,
            /// <summary>
            /// NABU system probe went offline
            /// </summary>
            ProbeOffline,
            /// <summary>
            /// Data of camera was changed
            /// </summary>
            DeviceDataChanged,
            /// <summary>
            /// Camera was offline
            /// </summary>
            ElementOffline,
            /// <summary>
            /// Numbering continues implicitly: ElementOffline above is 12, so this member is 13,
            /// PortScanning 18, FirmwareUpdate 34, LicenseExpiration 55 and NotificationFailure 59.
            /// Inserting a member anywhere before the end shifts all later values.
            /// </summary>
            NewMulticastBroadcastConnection,
            PrivacyMask,
            ElementFlooded,
            BitrateDecrease,
            FlowsDecrease,
            PortScanning,
            PasswordCracking,
            ElementFactoryDefault,
            UserNameUpdate,
            ResolutionUpdate,
            BitrateUpdate,
            FpsUpdate,
            PTZCommands,
            AxisRemoteExploit,
            MissingData,
            ElasticSearchOffline,
            NetworkDiscovery,
            WebBrowsing,
            ConnectionToExternalIP,
            SonyTelnetExploit,
            MITM,
            FirmwareUpdate,
            OutputSetCommand,
            DuplicateMAC,
            InvalidMAConSwitch,
            MissingMAConSwitch,
            ConflictMACsonSwitch,
            EncryptionFailure,
            OperationFailure,
            CoilSetON,
            CoilSetOFF,
            ReleasedCoil,
            ArmCommand,
            DisarmCommand,
            BypassCommand,
            USBDeviceConnection,
            USBDeviceRemoved,
            UnauthorizedUSBConnection,
            USBFileDeletion,
            USBFileEncryption,
            USBFileCopying,
            USBFileOpening,
            LicenseExpiration,

            /// <summary>
            /// The port state changed - Port up/down
            /// </summary>
            PortStateChanged,
            SwitchOffline,
            ProtectorOffline,
            NotificationFailure    
        }
       
        /// <summary>
        /// SwitchEventEntity.Protocol: where a switch event came from.
        /// </summary>
        public enum SwitchEventType : int
        {
            System = 1
        }

        /// <summary>
        /// SwitchEventEntity.Status of an event a user's action raised.
        /// </summary>
        public enum UserActionEventType : int
        {
            Manuel = 1
        }

        public enum ExceptionType : int
        {
            Elements = 1,
            System = 2
        }

        /// <summary>
        /// Shares member names with EventTypes but not their numbers: here BitrateIncrease is 1 and
        /// FlowsDecrease is 4, while in EventTypes they are 4 and 17. An integer cast between the
        /// two enums changes the meaning (1 becomes EventTypes.NewDevice). Mapping by name keeps
        /// it.
        /// </summary>
        public enum ReferenceProfileEvents : int
        {
            BitrateIncrease = 1,
            BitrateDecrease = 2,
            FlowsIncrease = 3,
            FlowsDecrease = 4
        }


        /// <summary>
        /// Rule condition ids from 1 to 4, each written out; 0 is not a member.
        /// </summary>
        public enum RuleConditions : int
        {
            Duration = 1,

            Reoccurrence = 2,

            Throughput = 3,

            L7Protocol = 4

        }


        public enum DefaultDashboard : int
        {
            GeneralInfoDashboard = 1,
            AlertsDashboard = 2,
            PSNACDashboard = 3
        }


        /// <summary>
        /// Unlike most enums here, this one starts at 0, so an unset field of this type reads as
        /// TCP. SerialParity, SerialFlowControl, SwitchCommunicationMethod and NGSProtocolTypes
        /// below likewise default to their first member: Even, None, SSH and Serial.
        /// </summary>
        public enum CommunicationTypes : int
        {
            TCP = 0,
            TCP_IP = 1,
            CIP = 2,
            Modbus = 3,
            DNP3 = 4,
            SNMP = 5,
            Syslog = 6,
            REST_API = 7,
            MILESTONE_XPROTECT = 8
        }

        /// <summary>
        /// ModelName, Firmware and HostName are 1, 2 and 3. IPDriver.ParseGenericRequest picks a
        /// VendorSDKEntity prefix, pattern and suffix by this value and returns an empty string for
        /// any other value.
        /// </summary>
        public enum SDKOption : int
        {   
            ModelName = 1,
            Firmware,            
            HostName
        }

        /// <summary>
        /// Values run from 1 to 15 and then jump to 91 to 94. Integers in the gap, such as 16 or
        /// 90, are not defined members, so Enum.IsDefined returns false for them.
        /// </summary>
        public enum CameraDeviceType : int
        {
            BoxCameras = 1,
            BulletCameras = 2,
            DomeCameras = 3,
            PTZCameras = 4,
            CubeCameras = 5,
            PanoramicCameras = 6,
            VideoEncoders = 7,
            Fisheye = 8,
            Intercom = 9,
            Pinhole = 10,
            LPR = 11,
            Thermal = 12,
            Microphone = 13,
            IOAudioModule = 14,
            Analytics = 15,
            DoorController = 91,
            CardReader = 92,
            AudioDoorPanel = 93,
            VideoDoorPanel = 94           
        }
               
        
        public enum SerialParity : int
        {
            Even = 0,
            Odd = 1,
            None = 2,
            Mark = 3,
            Space = 4
        }


        public enum SerialFlowControl : int
        {
            None = 0,
            Xon_Xoff = 1,
            Hardware = 2
        }
       
        public enum SwitchCommunicationMethod : int
        {
            SSH = 0,
            TELNET = 1
        }

        public enum NGSProtocolTypes : int
        {            
            Serial = 0,
            Local = 1
        }

        /// <summary>
        /// UNKNOWN = 0 is what an unset field of this type holds. The other kinds carry fixed ids 1
        /// to 9, written out so their numbers stay the same if members are reordered.
        /// </summary>
        public enum ModificationType : int
        {
            UNKNOWN = 0,
            Add = 1,
            Update = 2,
            Delete = 3,
            DeleteTable = 4,
            StartSequenceOfOperationsOnTheDB = 5, 
            EndSequenceOfOperationsOnTheDB = 6,
            UpdateLastActivity = 7,
            UpdateIsIntrusiveMonitoringEnable = 8,
            ModificationType_Write = 9
        }
    }
}
