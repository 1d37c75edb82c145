/*
 * Acts as a process-wide singleton for shared state: connection and login details, lazily loaded
 * data access, component type IDs resolved by name, permission checks, display brushes and
 * constants, and two string comparers for sorting. DALQueries is the gateway for every database
 * read here. Its first access picks the host, initialises the data layer and logs in, so ItemIP,
 * ItemUserName and ItemPassword need to be set before it. The component IDs, the security groups
 * and the configuration file are each loaded once and cached in fields. The SelectedMainView
 * setter forwards a view name to subscribers of OnChangeSelectedMainViewEvent.
 */
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;
using Renrelor.UserControls;
using CommonUI.Utilities;
using log4net;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Renrelor.Utilities
{
    public class Globals
    {
        #region members

        /// <summary>
        /// Lock object that guards creation of the single instance.
        /// </summary>
        private static object singletonObject = new object();
        private static Globals m_Instance = null;

        public static bool IsContexMenuInShowQueryOpen = false;

        public const int MAX_NUMBER_OF_EMPTY_ROWS_IN_TABLE = 30;

        public const string VIOLATION_UNAUTHORIZED_MAC = "Unauthorized MAC";

        public const string VIOLATION_UNAUTHORIZED_IP_ADDRESS = "Unauthorized IP Address";

        public const string VIOLATION_UNAUTHORIZED_PROTOCOL = "Unauthorized Protocol";

        public const double CONTENT_WIDTH = 10000;
        public const double CONTENT_HEIGHT = 10000;

        public delegate void ChangeSelectedMainView(string view);

        // SQL server min value means there is no time that the user know that for sure
        public DateTime DateTimeMinValueInSQL2005 = new DateTime(1753, 01, 01);

        private DALManager m_DALManager;
        private string m_ItemIP;
        private string m_ItemUserName;
        private string m_ItemPassword;

        /// <summary>
        /// Set by the first access to DALQueries, and read by IsActionPermitted to find the user's
        /// security group.
        /// </summary>
        public SecurityUserEntity LoginUser { get; set; }
        private Dictionary<int, SecurityGroupEntity> m_SecurityGroups;

        /// <summary>
        /// -1 marks an ID that has not been looked up yet; each matching getter below replaces it
        /// on first read.
        /// </summary>
        private int m_IntrusivePanelComponentID = -1;
        private int m_AccessControlEdgeDeviceComponentID = -1;
        private int m_VideoEdgeDeviceComponentID = -1;
        private int m_VideoClientComponentID = -1;
        private int m_VideoServerComponentID = -1;
        private int m_RouterComponentID = -1;
        private int m_UnknownPCComponentID = -1;
        private int m_PrinterComponentID = -1;
        private int m_IPPhoneComponentID = -1;
        private int m_IPIntercomComponentID = -1;
        private int m_IPSpeakersComponentID = -1;
        private int m_WifiRouterComponentID = -1;
        private int m_HotSpotComponentID = -1;
        private int m_RadarComponentID = -1;
        private int m_PLCComponentID = -1;
        private int m_UPSComponentID = -1;
        /// <summary>
        /// Read by MoveThumb at drag completion to decide whether a moved NetworkItem saves its
        /// position.
        /// </summary>
        private bool m_SaveComponentOnDragCompleted;

        public event ChangeSelectedMainView OnChangeSelectedMainViewEvent;

        #endregion members

        private Globals()
        { }

        /// <summary>
        /// Creation and return both run under the lock, so concurrent first calls receive the same
        /// instance.
        /// </summary>
        public static Globals Instance
        {
            get
            {
                lock (singletonObject)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new Globals();
                    }

                    return m_Instance;
                }
            }
        }

        #region Brushes
        /// <summary>
        /// Instance fields, shared by every user of the singleton.
        /// </summary>
        public System.Windows.Media.Brush InfoBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 186, 0));
        public System.Windows.Media.Brush InfoFrameBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 145, 0));
        public System.Windows.Media.Brush MediumBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 106, 0));
        public System.Windows.Media.Brush MediumFrameBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 83, 0));
        public System.Windows.Media.Brush UrgentBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(142, 40, 40));
        public System.Windows.Media.Brush UrgentFrameBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(111, 31, 31));
        public System.Windows.Media.Brush BaseFrameBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 77, 134));
        public System.Windows.Media.Brush BaseBackgroundBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 64, 111));
        #endregion Brushes

        /// <summary>
        /// On the first call, ItemIP wins when it is non-empty; otherwise the DB setting is used.
        /// The chosen host is stored in CommonFunctions.HostIP, the DALManager singleton is
        /// initialised for it, and LoginUser is set from validating ItemUserName and ItemPassword,
        /// with the error message discarded. Later calls skip all of this and return the cached
        /// manager's Queries. So ItemIP or credentials changed after the first call have no effect
        /// here.
        /// </summary>
        public DALManager.DALQueries DALQueries
        {
            get
            {
                lock (this)
                {
                    if (m_DALManager == null)
                    {
                        CommonFunctions.HostIP = !string.IsNullOrEmpty(Instance.ItemIP) ? Instance.ItemIP : Instance.DB;
                        DALManager.GetInstance().Initialize(CommonFunctions.HostIP, false);
                        m_DALManager = DALManager.GetInstance();
                        string errorMessage;
                        LoginUser = m_DALManager.IsValidUserNameAndPassword(CommonFunctions.HostIP, ItemUserName, ItemPassword, out errorMessage);
                    }
                }

                return m_DALManager.Queries;
            }
        }

        public int VideoEdgeDeviceComponentID
        {
            get
            {
                if (m_VideoEdgeDeviceComponentID == -1)
                {
                    // Resolved once by an exact, case-sensitive name match against the component
                    // types from DALQueries, so the first read also triggers the data-layer
                    // start-up above. Every ID getter below repeats this pattern. If a resolved ID
                    // is itself -1, the lookup runs again on every read.
                    m_VideoEdgeDeviceComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Video Edge Device").ID;
                }

                return m_VideoEdgeDeviceComponentID;
            }
        }

        public int AccessControlEdgeDeviceComponentID
        {
            get
            {
                if (m_AccessControlEdgeDeviceComponentID == -1)
                {
                    m_AccessControlEdgeDeviceComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Access Control Edge Device").ID;
                }

                return m_AccessControlEdgeDeviceComponentID;
            }
        }

        public int IntrusivePanelComponentID
        {
            get
            {
                if (m_IntrusivePanelComponentID == -1)
                {
                    m_IntrusivePanelComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Intrusion panel").ID;
                }

                return m_IntrusivePanelComponentID;
            }
        }

        public int VideoServerComponentID
        {
            get
            {
                if (m_VideoServerComponentID == -1)
                {
                    m_VideoServerComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Video Management").ID;
                }

                return m_VideoServerComponentID;
            }
        }

        public int RouterComponentID
        {
            get
            {
                if (m_RouterComponentID == -1)
                {
                    m_RouterComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Router/Switch").ID;
                }

                return m_RouterComponentID;
            }
        }

        public int VideoClientComponentID
        {
            get
            {
                if (m_VideoClientComponentID == -1)
                {
                    m_VideoClientComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Video Client").ID;
                }

                return m_VideoClientComponentID;
            }
        }

        public int UnknownPCComponentID
        {
            get
            {
                if (m_UnknownPCComponentID == -1)
                {
                    m_UnknownPCComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Unknown PC").ID;
                }

                return m_UnknownPCComponentID;
            }
        }

        public int PrinterComponentID
        {
            get
            {
                if (m_PrinterComponentID == -1)
                {
                    m_PrinterComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Printer").ID;
                }

                return m_PrinterComponentID;
            }
        }

        public int IPPhoneComponentID
        {
            get
            {
                if (m_IPPhoneComponentID == -1)
                {
                    m_IPPhoneComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "IP Phones").ID;
                }

                return m_IPPhoneComponentID;
            }
        }

        public int IPIntercomComponentID
        {
            get
            {
                if (m_IPIntercomComponentID == -1)
                {
                    m_IPIntercomComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "IP Intercom").ID;
                }

                return m_IPIntercomComponentID;
            }
        }

        public int IPSpeakersComponentID
        {
            get
            {
                if (m_IPSpeakersComponentID == -1)
                {
                    m_IPSpeakersComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "IP Speakers").ID;
                }

                return m_IPSpeakersComponentID;
            }
        }

        public int WifiRouterComponentID
        {
            get
            {
                if (m_WifiRouterComponentID == -1)
                {
                    m_WifiRouterComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "WIFI Router").ID;
                }

                return m_WifiRouterComponentID;
            }
        }

        public int HotSpotComponentID
        {
            get
            {
                if (m_HotSpotComponentID == -1)
                {
                    m_HotSpotComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Hot Spot").ID;
                }

                return m_HotSpotComponentID;
            }
        }

        public int RadarComponentID
        {
            get
            {
                if (m_RadarComponentID == -1)
                {
                    m_RadarComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "Radar").ID;
                }

                return m_RadarComponentID;
            }
        }

        public int PLCComponentID
        {
            get
            {
                if (m_PLCComponentID == -1)
                {
                    m_PLCComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "PLC").ID;
                }

                return m_PLCComponentID;
            }
        }

        public int UPSComponentID
        {
            get
            {
                if (m_UPSComponentID == -1)
                {
                    m_UPSComponentID = DALQueries.ComponentTypes.FirstOrDefault(x => x.Name == "UPS").ID;
                }

                return m_UPSComponentID;
            }
        }

        public bool SaveComponentOnDragCompleted
        {
            get
            {
                return m_SaveComponentOnDragCompleted;
            }

            set
            {
                m_SaveComponentOnDragCompleted = value;
            }
        }

        /// <summary>
        /// Write-only: nothing is stored. Each assignment passes the value to every subscriber, and
        /// does nothing when there are none.
        /// </summary>
        public string SelectedMainView
        {
            set
            {
                if (OnChangeSelectedMainViewEvent != null)
                {
                    OnChangeSelectedMainViewEvent(value);
                }
            }
        }

        public string ItemIP
        {
            get
            {
                return m_ItemIP;
            }

            set
            {
                m_ItemIP = value;
            }
        }

        /// <summary>
        /// Opens the configuration for the executing assembly's file once and caches it in the
        /// static field. The first open is not locked.
        /// </summary>
        private static System.Configuration.Configuration MyConfiguration
        {
            get
            {
                if (m_Configuration == null)
                {
                    m_Configuration = ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetExecutingAssembly().Location);
                }

                return m_Configuration;
            }
        }

        /// <summary>
        /// A missing DB key makes the settings indexer return null, so reading Value throws and the
        /// catch returns "localhost". Any failure while opening the configuration falls back the
        /// same way. UserName and Password follow the same pattern with their own defaults.
        /// </summary>
        public string DB
        {
            get
            {
                try
                {
                    return MyConfiguration.AppSettings.Settings["DB"].Value;
                }
                catch (Exception)
                { }

                return "localhost";
            }
        }

        public string UserName
        {
            get
            {
                try
                {
                    return MyConfiguration.AppSettings.Settings["Username"].Value;
                }
                catch { }

                return "Admin";
            }
        }

        public string Password
        {
            get
            {
                try
                {
                    return MyConfiguration.AppSettings.Settings["Password"].Value;
                }
                catch { }

                return "<password>";
            }
        }

        /// <summary>
        /// Built on first read from DALQueries and keyed by group ID; a repeated ID makes Add
        /// throw. The map is reused afterwards, so groups added to the database later are not seen.
        /// </summary>
        private Dictionary<int, SecurityGroupEntity> SecurityGroups
        {
            get
            {
                if (m_SecurityGroups == null)
                {
                    m_SecurityGroups = new Dictionary<int, SecurityGroupEntity>();
                    foreach (SecurityGroupEntity sge in DALQueries.SecurityGroups)
                    {
                        m_SecurityGroups.Add(sge.ID, sge);
                    }
                }

                return m_SecurityGroups;
            }
        }

        public string ItemUserName
        {
            get
            {
                return m_ItemUserName;
            }

            set
            {
                m_ItemUserName = value;
            }
        }

        public string ItemPassword
        {
            get
            {
                return m_ItemPassword;
            }

            set
            {
                m_ItemPassword = value;
            }
        }

        private static System.Configuration.Configuration m_Configuration;

        /// <summary>
        /// Null, empty, or "GENERIC" in any letter case clears both vendor fields. Otherwise the
        /// vendor is matched by name, ignoring case. When a match is found, the component keeps the
        /// name exactly as passed plus the vendor's ID, so "abc" matching "ABC" stores "abc". When
        /// nothing matches, the component is left unchanged.
        /// </summary>
        public void UpdateComponentVendorName(AllowedComponentEntity component, string vendorName)
        {
            if (String.IsNullOrEmpty(vendorName) || vendorName.ToUpper() == "GENERIC")
            {
                component.VendorName = null;
                component.Vendor = null;
            }
            else
            {
                VendorTypeEntity vendor = Globals.Instance.DALQueries.VendorTypes.FirstOrDefault(v => v.Name.ToUpper() == vendorName.ToUpper());
                if (vendor != null)
                {
                    component.VendorName = vendorName;
                    component.Vendor = vendor.ID;
                }
            }
        }

        /// <summary>
        /// Looks up the logged-in user's group and checks its permission list. A null LoginUser, an
        /// unknown group ID or a failure loading the groups returns false instead of throwing, so
        /// without a valid login every action is denied.
        /// </summary>
        public bool IsActionPermitted(SecurityPermissions securityPermissions)
        {
            try
            {
                return SecurityGroups[LoginUser.SecurityGroupId].SecurityPermissions.Contains(securityPermissions);
            }
            catch
            {
                return false;
            }
        }

        public class IPComparer : IComparer<string>
        {
            public int Compare(string ip1, string ip2)
            {
                try
                {
                    String[] ip1Splits = ip1.Split('.');
                    String[] ip2Splits = ip2.Split('.');

                    // Input that does not split into exactly four parts, such as a host name,
                    // falls back to culture-aware string comparison.
                    if (ip1Splits == null || ip2Splits == null || ip1Splits.Length != 4 || ip2Splits.Length != 4)
                    {
                        return String.Compare(ip1, ip2);
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        int ip1Split, ip2Split;

                        // One part that is not an integer switches the whole comparison to string
                        // order, even when the earlier parts were equal.
                        if (!int.TryParse(ip1Splits[i], out ip1Split) || !int.TryParse(ip2Splits[i], out ip2Split))
                        {
                            return String.Compare(ip1, ip2);
                        }

                        if (ip1Split > ip2Split)
                        {
                            return 1;
                        }
                        else if (ip1Split < ip2Split)
                        {
                            return -1;
                        }
                    }
                    return 0;
                }
                catch
                {
                    // A null argument makes Split throw; String.Compare then orders null before
                    // any string.
                    return String.Compare(ip1, ip2);
                }
            }
        }

        /// <summary>
        /// Compares strings as 32-bit integers, so "9" sorts before "10". Convert.ToInt32 reads
        /// null as 0, so null equals "0". Text that is not an integer or is out of range throws and
        /// falls back to string comparison, as with "abc" against "5".
        /// </summary>
        public class NumericComparer : IComparer<string>
        {
            public int Compare(string str1, string str2)
            {
                try
                {
                    int number1 = Convert.ToInt32(str1);
                    int number2 = Convert.ToInt32(str2);
                    if (number1 > number2)
                    {
                        return 1;
                    }
                    else if (number1 < number2)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                catch
                {
                    return String.Compare(str1, str2);
                }
            }
        }
    }
}
