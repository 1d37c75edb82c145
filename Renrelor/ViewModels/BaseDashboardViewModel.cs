/*
 * Drives a dashboard screen's data: alert counters by severity, device status counters and a
 * system throughput area chart, all read from Globals.Instance.DALQueries. Setting
 * IsViewModelShown to true calls UpdateGUI, which reloads everything. While the view is shown,
 * OnDataBaseChanged (subscribed to the DALManager change event in the constructor) reloads only
 * the parts tied to the changed table. The chart, counter and alert loads run on thread-pool tasks
 * and publish their results by assigning bound properties or by updating alert items in place.
 * Derived dashboards extend it through the LoadTopData, LoadActiveElements and UpdateShownElement
 * hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Reflection;

using CommonUI;
using CommonUI.Converters;
using CommonUI.Models;

using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;
using Renrelor.Models;
using Renrelor.Utilities;

using log4net;

namespace Renrelor.ViewModels
{
    public class BaseDashboardViewModel : BaseViewModel
    {
        #region Public Members

        /// <summary>
        /// The logger is static and public, so derived view models such as the per-switch dashboard
        /// log through this same logger, which is named after BaseDashboardViewModel.
        /// </summary>
        public static readonly ILog m_Logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #region This View Model Members

        public class ColumnSeriesItem
        {
            public string Name { get; set; }
            public List<KeyValuePair<string, long>> Items { get; set; }
        }

        #endregion

        #endregion

        #region Private Members

        #region This View Model Members

        /// <summary>
        /// Holds placeholder objects created by InitializeEmptyRows; each item is a plain new
        /// Object and carries no data.
        /// </summary>
        private ObservableCollection<Object> m_CollectionEmpty;
        private ObservableCollection<DashboardAlertDisplayModel> m_DashboardAlertsCollection;
        private ObservableCollection<DashboardDataDisplayModel> m_DashboardDataCollection;

        private bool m_IsViewModelShown;

        private KeyValuePair<string, long>[] m_AreaChartSource;
        /// <summary>
        /// Chart axis maximum, set by LoadAreaChartSource to 110% of the highest throughput in the
        /// current chart window.
        /// </summary>
        private long m_MaximumAxisLabel;

        private string m_SystemThroughputFirstDate;
        private string m_SystemThroughputLastDate;

        // OxyPlot chart
        private IList<OxyPlot.DataPoint> m_OxyAreaChartSource;

        /// <summary>
        /// The lock is static, so one lock serializes throughput chart rebuilds across every
        /// dashboard instance, not only within one.
        /// </summary>
        private static Object m_SystemThroughputLock = new Object();
        #endregion

        #endregion

        #region Ctor

        public BaseDashboardViewModel()
        {
            m_IsViewModelShown = false;
            // Created here and filled by InitializeDashboardAlerts; LoadDashboardAlerts expects
            // exactly these three entries at indexes 0 to 2 and never replaces the collection.
            m_DashboardAlertsCollection = new ObservableCollection<DashboardAlertDisplayModel>();
            m_DashboardDataCollection = new ObservableCollection<DashboardDataDisplayModel>();
            InitializeEmptyRows();
            InitializeDashboardAlerts();
            // The handler ignores every event until IsViewModelShown becomes true, so changes made
            // before the screen is shown are picked up by the full reload in UpdateGUI instead.
            DALManager.GetInstance().OnDataBaseChanged += new ChangedDataBaseEventHandler(OnDataBaseChanged);
        }

        #endregion

        #region Public properties

        public bool IsViewModelShown
        {
            get { return m_IsViewModelShown; }
            // UpdateGUI runs before PropertyChanged is raised, and on every assignment of true,
            // even when the value is already true; setting false only stops OnDataBaseChanged from
            // reacting and does not clear any data.
            set 
            {
                m_IsViewModelShown = value;
                if (m_IsViewModelShown == true)
                {
                    this.UpdateGUI();
                }
                OnPropertyChanged("IsViewModelShown"); 
            }
        }

        public KeyValuePair<string, long>[] AreaChartSource
        {
            get { return m_AreaChartSource; }
            set
            {
                m_AreaChartSource = value;
                OnPropertyChanged("AreaChartSource");
            }
        }

        public IList<OxyPlot.DataPoint> OxyAreaChartSource
        {
            get { return m_OxyAreaChartSource; }
            set
            {
                m_OxyAreaChartSource = value;
                OnPropertyChanged("OxyAreaChartSource");
            }
        }

        #region NGS Network Throughput

        public string SystemThroughputFirstDate
        {
            get { return m_SystemThroughputFirstDate; }
            set
            {
                m_SystemThroughputFirstDate = value;
                OnPropertyChanged("SystemThroughputFirstDate");
            }
        }

        public string SystemThroughputLastDate
        {
            get { return m_SystemThroughputLastDate; }
            set
            {
                m_SystemThroughputLastDate = value;
                OnPropertyChanged("SystemThroughputLastDate");
            }
        }

        public long MaximumAxisLabel
        {
            get { return m_MaximumAxisLabel; }
            set
            {
                m_MaximumAxisLabel = value;
                OnPropertyChanged("MaximumAxisLabel");
            }
        }
        #endregion

        #region Collections binded to the XAML

        public ObservableCollection<Object> CollectionEmpty
        {
            get { return m_CollectionEmpty; }
            set
            {
                m_CollectionEmpty = value;
                OnPropertyChanged("CollectionEmpty");
            }
        }

        public ObservableCollection<DashboardAlertDisplayModel> DashboardAlertsCollection
        {
            get { return m_DashboardAlertsCollection; }
            set
            {
                m_DashboardAlertsCollection = value;
                OnPropertyChanged("DashboardAlertsCollection");
            }
        }

        public ObservableCollection<DashboardDataDisplayModel> DashboardDataCollection
        {
            get { return m_DashboardDataCollection; }
            set
            {
                m_DashboardDataCollection = value;
                OnPropertyChanged("DashboardDataCollection");
            }
        }

        #endregion

        #endregion

        #region Private Function (Initializations)

        /// <summary>
        /// Fills CollectionEmpty with Globals.MAX_NUMBER_OF_EMPTY_ROWS_IN_TABLE distinct new
        /// objects; with a value of zero or less the collection stays empty.
        /// </summary>
        private void InitializeEmptyRows()
        {
            ObservableCollection<Object> emptyCollection = new ObservableCollection<Object>();
            for (int i = 0; i < Globals.MAX_NUMBER_OF_EMPTY_ROWS_IN_TABLE; i++)
            {
                emptyCollection.Add(new Object());
            }
            CollectionEmpty = emptyCollection;
        }

        #endregion

        #region Protected Function

        /// <summary>
        /// Full reload used when the view is shown. The DashboardException entity is read once, and
        /// the same instance goes to LoadDashboardAlerts and UpdateShownElement, so both work from
        /// one snapshot. LoadDashboardAlerts, LoadAreaChartSource and LoadDashboardDataCollection
        /// only queue tasks and return at once, so their results may land after the
        /// LoadActiveElements, UpdateShownElement and LoadTopData hooks, which this method calls
        /// synchronously.
        /// </summary>
        protected void UpdateGUI()
        {
            LoadActiveElements();
            DashboardExceptionEntity dashboardException = Globals.Instance.DALQueries.DashboardException;
            LoadDashboardAlerts(dashboardException);
            UpdateShownElement(dashboardException);
            LoadAreaChartSource();    
            LoadTopData();  
            LoadDashboardDataCollection();
        }

        #endregion

        #region Private Functions

        // Load the area chart source, also load the first and last dates
        private void LoadAreaChartSource()
        {
            // Runs on a pool thread, so the property setters below raise PropertyChanged from that
            // thread; any exception is logged and the previous chart values stay.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Overlapping calls wait here, and each rebuilds from a fresh query, so the
                    // last one to take the lock sets the final values.
                    lock (m_SystemThroughputLock)
                    {
                        long maximumThroutput = 0;

                        List<KeyValuePair<string, long>> TempproducedAreaChartSource = new List<KeyValuePair<string, long>>();

                        // The 240 newest samples, newest first. The loop walks this list backwards
                        // in time and inserts each entry at index 0, which leaves the finished
                        // list in ascending time order.
                        List<SystemThroughputEntity> backTrackFromTheLastSystemThroughput =
                            (from st in Globals.Instance.DALQueries.SystemThroughputs orderby st.Time descending select st).Take(240).ToList<SystemThroughputEntity>();

                        Nullable<DateTime> lastTime = null;

                        // The list is capped at 240 entries, zero fillers included, so a history
                        // with gaps shows fewer than 240 real samples.
                        for (int i = 0; i < backTrackFromTheLastSystemThroughput.Count && TempproducedAreaChartSource.Count < 240; i++)
                        {
                            SystemThroughputEntity systemThroughput = backTrackFromTheLastSystemThroughput[i];
                            if (lastTime != null)
                            {
                                // Gaps wider than two minutes are filled with zero-throughput
                                // points one minute apart, stepping back from the newer sample.
                                // Example: samples at 10:10 and 10:05 give fillers at 10:09, 10:08
                                // and 10:07; at 10:07 the gap is exactly 2 minutes, which is not
                                // greater than 2, so the loop stops and 10:05 follows.
                                while (lastTime.Value.Subtract(systemThroughput.Time).TotalMinutes > 2)
                                {
                                    // Filling stops once the cap is reached; the outer loop then
                                    // ends too, because its count condition fails.
                                    if (TempproducedAreaChartSource.Count >= 240)
                                    {
                                        break;
                                    }
                                    lastTime = lastTime.Value.AddMinutes(-1);
                                    TempproducedAreaChartSource.Insert(0, new KeyValuePair<string, long>(DateTimeConverter.Convert(lastTime), 0));
                                }
                            }
                            if (TempproducedAreaChartSource.Count < 240)
                            {
                                TempproducedAreaChartSource.Insert(0, new KeyValuePair<string, long>(DateTimeConverter.Convert(systemThroughput.Time), systemThroughput.Throughput));
                                lastTime = systemThroughput.Time;

                                // The maximum counts only real samples, because fillers are always
                                // zero.
                                if (maximumThroutput < systemThroughput.Throughput)
                                {
                                    maximumThroutput = systemThroughput.Throughput;
                                }
                            }
                        }

                        // lastTime now holds the time of the oldest entry placed in the list,
                        // whether a real sample or a filler added just before the cap was hit, and
                        // element 0 of the query result is the newest sample. With no samples both
                        // dates become empty strings.
                        if (backTrackFromTheLastSystemThroughput.Count > 0)
                        {
                            SystemThroughputFirstDate = DateTimeConverter.Convert(lastTime);
                            SystemThroughputLastDate = DateTimeConverter.Convert(backTrackFromTheLastSystemThroughput[0].Time);
                        }
                        else
                        {
                            SystemThroughputFirstDate = SystemThroughputLastDate = string.Empty;
                        }

                        // Adds 10% headroom over the peak, and the cast truncates toward zero: a
                        // peak of 1000 gives 1100, and a peak of 999 gives 1098 (1098.9
                        // truncated). With no samples the result is 0.
                        MaximumAxisLabel = (long)((maximumThroutput) * 1.1);


                        // OxyPlot chart
                        IList<OxyPlot.DataPoint> oxyAreaChartSource = new List<OxyPlot.DataPoint>();
                        foreach (KeyValuePair<string, long> kvp in TempproducedAreaChartSource)
                        {
                            // X is the entry time as an OLE Automation date, parsed back from the
                            // label string built above. Y scales the raw value: 7,680,000 × 0.8 =
                            // 6,144,000, / 60 = 102,400, / 1024 = 100, / 100 = 1.0.
                            oxyAreaChartSource.Add(new OxyPlot.DataPoint(DateTime.Parse(kvp.Key).ToOADate(), kvp.Value * 0.8 / 60 / 1024 / 100));
                        }

                        // Assigned once with a complete new list, so bindings never see a
                        // half-built series.
                        OxyAreaChartSource = oxyAreaChartSource;
                    }
                }
                catch (Exception e)
                {
                    m_Logger.Error("LoadAreaChartSource Exception:", e);
                }
            });
        }

        /// <summary>
        /// Order matters: entries 0, 1 and 2 are Low, Medium and High, which matches the positions
        /// where LoadDashboardAlerts writes the info, warning and error counts. Each count stays 0
        /// until the first load.
        /// </summary>
        private void InitializeDashboardAlerts()
        {
            m_DashboardAlertsCollection.Add(new DashboardAlertDisplayModel(0, Globals.Instance.InfoBrush, Globals.Instance.InfoFrameBrush, "Low"));
            m_DashboardAlertsCollection.Add(new DashboardAlertDisplayModel(0, Globals.Instance.MediumBrush, Globals.Instance.MediumFrameBrush, "Medium"));
            m_DashboardAlertsCollection.Add(new DashboardAlertDisplayModel(0, Globals.Instance.UrgentBrush, Globals.Instance.UrgentFrameBrush, "High"));
        }

        /// <summary>
        /// A switch's timeout is twice the TimeBetweenQueries of the first NGS configuration whose
        /// MonitordList contains the switch ID; for example, 30 gives 60. A switch listed by no
        /// configuration gets 180. The caller adds the result as seconds.
        /// </summary>
        private int GetSwitchOfflineTimeoutInSeconds(int switchId)
        {
            foreach (NGSConfigurationEntity ngs in Globals.Instance.DALQueries.NGSConfigurations)
            {
                foreach (int switchInNGS in ngs.MonitordList)
                {
                    if (switchId == switchInNGS)
                    {
                        return ngs.TimeBetweenQueries * 2;
                    }
                }
            }
            return 180;
        }

        /// <summary>
        /// Maps each changed table to the loads that depend on it. Other table types, and every
        /// event while the view is hidden, are ignored; exceptions are logged rather than passed
        /// back to the code that raised the event.
        /// </summary>
        private void OnDataBaseChanged(EntityTypes tableID)
        {
            try
            {
                if (IsViewModelShown == true)
                {
                    switch (tableID)
                    {
                        // System throughput changes rebuild the throughput chart, and top data
                        // changes refresh the top data.
                        case EntityTypes.SystemThroughput:
                            LoadAreaChartSource();
                            break;

                        // Allowed components feed both the edge device and server counters and the
                        // derived active elements hook.
                        case EntityTypes.AllowedComponent:
                            LoadDashboardDataCollection();
                            LoadActiveElements();
                            break;

                        // Update Edge Devices
                        case EntityTypes.NGSConfiguration:
                        // NGS configurations change per-switch offline timeouts and switch
                        // configurations change the switch set, so the status counters are
                        // recomputed.
                        case EntityTypes.SwitchConfiguration:
                            LoadDashboardDataCollection();
                            break;

                        // Update Dashboard Counters
                        case EntityTypes.DashboardException:
                            // Read once here, so the alerts and the shown-element hook see the
                            // same entity.
                            DashboardExceptionEntity dashboardException = Globals.Instance.DALQueries.DashboardException;
                            LoadDashboardAlerts(dashboardException);
                            UpdateShownElement(dashboardException);
                            break;

                        case EntityTypes.TopData:
                            LoadTopData();
                            break;

                    }
                }

            }
            catch (Exception e)
            {
                m_Logger.Error("OnDataBaseChanged Exception:", e);
            }
        }

        #region Scanner -  'Edge Devices' Counters
        // Load the dashboard data counters, Edge Devices, Servers, System Collectors, Switches
        private void LoadDashboardDataCollection()
        {
            // Each call builds a new collection and swaps it in whole, so overlapping runs simply
            // overwrite each other. Any exception is logged and the old counters stay on screen.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    ObservableCollection<DashboardDataDisplayModel> producedDashboardDataCollection = new ObservableCollection<DashboardDataDisplayModel>();

                    int totalCollectors = 0;
                    int uppedCollectors = 0;
                    int totalSwitches = 0;
                    int uppedSwitches = 0;

                    int totalEdgeDevices = 0;
                    int uppedEdgeDevices = 0;

                    int totalServers = 0;
                    int uppedServers = 0;

                    // Get the collectors status
                    foreach (SystemProbeEntity systemProb in Globals.Instance.DALQueries.SystemProbes)
                    {
                        totalCollectors++;
                        // A collector counts as up unless IsOffline is true.
                        if (systemProb.IsOffline == false)
                        {
                            uppedCollectors++;
                        }
                    }

                    // Get the switches status, using the offline timeout of the monitoring configuration
                    foreach (SwitchConfigurationEntity swch in Globals.Instance.DALQueries.SwitchConfigurations)
                    {
                        totalSwitches++;
                        int offlineTimeOutInSeconds = GetSwitchOfflineTimeoutInSeconds(swch.ID);
                        // A switch is up when its last activity plus its timeout is at or after
                        // the current UTC time. For example, last activity at 12:00:00 with a 60
                        // second timeout is up at 12:00:59 and down at 12:01:01. LastActivity is
                        // therefore compared as a UTC time.
                        if (swch.LastActivity.AddSeconds(offlineTimeOutInSeconds) >= DateTime.UtcNow)
                        {
                            uppedSwitches++;
                        }
                    }

                   
                    // To fetch Throughput from all components we use AllowedComponents,
                    // To find the ones that we interested in, we should have their types
                    // (So, we'll have to get all components that should show)
                    foreach (AllowedComponentEntity allowed in Globals.Instance.DALQueries.AllowedComponents)
                    {

                        // Twelve component type IDs count as edge devices; any of them with
                        // LastThroughput above zero counts as up, so a device reporting zero
                        // throughput is counted as down.
                        if (allowed.ComponentType == Globals.Instance.VideoEdgeDeviceComponentID ||
                            allowed.ComponentType == Globals.Instance.AccessControlEdgeDeviceComponentID ||
                            allowed.ComponentType == Globals.Instance.IntrusivePanelComponentID ||
                            allowed.ComponentType == Globals.Instance.PrinterComponentID ||
                            allowed.ComponentType == Globals.Instance.IPPhoneComponentID ||
                            allowed.ComponentType == Globals.Instance.IPIntercomComponentID ||
                            allowed.ComponentType == Globals.Instance.IPSpeakersComponentID ||
                            allowed.ComponentType == Globals.Instance.WifiRouterComponentID ||
                            allowed.ComponentType == Globals.Instance.HotSpotComponentID ||
                            allowed.ComponentType == Globals.Instance.RadarComponentID ||
                            allowed.ComponentType == Globals.Instance.PLCComponentID ||
                            allowed.ComponentType == Globals.Instance.UPSComponentID)
                        {
                            totalEdgeDevices++;
                            if (allowed.LastThroughput > 0)
                            {
                                uppedEdgeDevices++;
                            }
                        }

                        // Only video server components count as servers, with the same
                        // LastThroughput above zero rule for up.
                        if (allowed.ComponentType == Globals.Instance.VideoServerComponentID)
                        {
                            totalServers++;
                            if (allowed.LastThroughput > 0)
                            {
                                uppedServers++;
                            }
                        }
              
                    }





                    // The tooltips below are set by index, so the order of these four Add calls
                    // must match indexes 0 to 3.
                    producedDashboardDataCollection.Add(new DashboardDataDisplayModel("Edge Devices", uppedEdgeDevices, totalEdgeDevices));
                    producedDashboardDataCollection.Add(new DashboardDataDisplayModel("Servers", uppedServers, totalServers));
                    producedDashboardDataCollection.Add(new DashboardDataDisplayModel("System Collectors", uppedCollectors, totalCollectors));
                    producedDashboardDataCollection.Add(new DashboardDataDisplayModel("Switches", uppedSwitches, totalSwitches));

                    producedDashboardDataCollection[0].TooltipHeader = "Edge Devices";
                    producedDashboardDataCollection[0].TooltipContent = "Edge devices status on the monitored network";

                    producedDashboardDataCollection[1].TooltipHeader = "Servers";
                    producedDashboardDataCollection[1].TooltipContent = "Servers status on the monitored network";

                    producedDashboardDataCollection[2].TooltipHeader = "System Collectors";
                    producedDashboardDataCollection[2].TooltipContent = "Vanguard Collectors status";

                    producedDashboardDataCollection[3].TooltipHeader = "Switches";
                    producedDashboardDataCollection[3].TooltipContent = "Monitored Switches status";

                    DashboardDataCollection = producedDashboardDataCollection;
                }
                catch (Exception e)
                {
                    m_Logger.Error("LoadDashboardDataCollection Exception:", e);
                }
            });
        }
        #endregion

        /// <summary>
        /// Updates the three existing alert items in place instead of replacing the collection, so
        /// it depends on InitializeDashboardAlerts having created them. The task reads only the
        /// entity passed in, so the caller decides which snapshot is shown.
        /// </summary>
        private void LoadDashboardAlerts(DashboardExceptionEntity dashboardException)
        {
            Task.Factory.StartNew(() =>
            {
                m_DashboardAlertsCollection[0].NumberOfAlerts = dashboardException.NumberOfInfo;
                m_DashboardAlertsCollection[0].TooltipHeader = "Low Level Alerts";
                m_DashboardAlertsCollection[0].TooltipContent = "Query and View Low level Alerts, Which Detected in The System";

                m_DashboardAlertsCollection[1].NumberOfAlerts = dashboardException.NumberOfWarning;
                m_DashboardAlertsCollection[1].TooltipHeader = "Medium Level Alerts";
                m_DashboardAlertsCollection[1].TooltipContent = "Query and View Medium level Alerts, Which Detected in The System";

                m_DashboardAlertsCollection[2].NumberOfAlerts = dashboardException.NumberOfError;
                m_DashboardAlertsCollection[2].TooltipHeader = "High Level Alerts";
                m_DashboardAlertsCollection[2].TooltipContent = "Query and View High level Alerts, Which Detected in The System";
            });
        }
        
        #endregion

        #region Virtual functions

        /// <summary>
        /// Hook for derived dashboards; called on show and on top data changes.
        /// </summary>
        protected virtual void LoadTopData()
        {
        }

        // To be used by derived classes to load Active Elements (Lighthsapes and Edge Devices)
        protected virtual void LoadActiveElements()
        {
        }

        /// <summary>
        /// Public hook with no base behavior; UpdateGUI and DashboardException changes pass it the
        /// same entity that LoadDashboardAlerts receives.
        /// </summary>
        public virtual void UpdateShownElement(DashboardExceptionEntity dashboardException)
        {
        }
        
        #endregion
    }

}
