/*
 * Drives a home page that shows one of five main views and tracks whether the Core and DAL
 * services are online. Either constructor points the shared Core manager at the item address or
 * else the DB setting, builds the three child view models, starts on the general dashboard and
 * starts a 10-second status timer. The three-argument constructor first stores the server and
 * credentials in Globals. A view name arrives through SelectedMainView or the Globals change
 * event, and SetActiveView maps it onto the Show flags. IsViewModelShown hides every view or
 * reapplies the stored selection, and Dispose detaches the event and stops the timer.
 */
using System;
using System.Diagnostics;
using System.Timers;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;


using log4net;


using Renrelor.Core.Client;
using Renrelor.DAL.Client;
using Renrelor.Utilities;

using Timer = System.Threading.Timer;

namespace Renrelor.ViewModels
{
    public class HomePageViewModel : BaseViewModel
    {
        public HomePageViewModel()
        {
            // Subscribing here lets other parts of the plugin change the visible view through
            // Globals. The handler stays attached until Dispose, so this instance is kept alive
            // until then.
            Globals.Instance.OnChangeSelectedMainViewEvent += OnChangeSelectedMainViewEvent;
            // Core runs on the host that the DAL uses: the item's address, else the DB setting.
            CoreManager.GetInstance().Initialize(!string.IsNullOrEmpty(Globals.Instance.ItemIP) ? Globals.Instance.ItemIP : Globals.Instance.DB);
            // The static Instance always points at the most recently constructed view model; an
            // earlier instance keeps its subscription and its timer until it is disposed.
            m_Instance = this;
            // The field is written directly, so the setter's hiding of all views does not run
            // here; the general dashboard is shown a few lines below while this flag still reads
            // false.
            m_IsViewModelShown = false;
            m_SACDashboard = new Dashboard3ViewModel();
            m_GeneralInfoDashboard = new DashboardViewModel();
            m_SystemExceptions = new SystemExceptionsViewModel();
            // Writing the field rather than SelectedMainView skips SetActiveView and its
            // notification; only the general dashboard flag is then set to true, matching the
            // "Dashboard" name.
            m_SelectedMainView = "Dashboard";
            ShowGeneralInfoDashboardView = true;
            InitializeCommands();

            // Created without a due time, this System.Threading timer does not fire until Change;
            // Change(10000, 10000) runs the first status check after 10 seconds and repeats it
            // every 10 seconds on a thread-pool thread, not the UI thread.
            m_UpdateTimer = new Timer(TimerCallback);
            m_UpdateTimer.Change(10000, 10000);
        }

        public HomePageViewModel(string serverIP, string userName, string password)
        {
            this.serverIP = serverIP;
            Globals.Instance.OnChangeSelectedMainViewEvent += OnChangeSelectedMainViewEvent;
            // ItemIP is written before Core is initialized below, so the Core host is this
            // serverIP unless it is null or empty, in which case the DB setting is used; these
            // writes replace the values every other reader of Globals sees.
            Globals.Instance.ItemIP = serverIP;

            Globals.Instance.ItemUserName = userName;
            Globals.Instance.ItemPassword = password;
            // Core runs on the host that the DAL uses: the item's address, else the DB setting.
            CoreManager.GetInstance().Initialize(!string.IsNullOrEmpty(Globals.Instance.ItemIP) ? Globals.Instance.ItemIP : Globals.Instance.DB);
            // From here on the start-up matches the parameterless constructor.
            m_Instance = this;
            m_IsViewModelShown = false;
            m_SACDashboard = new Dashboard3ViewModel();
            m_GeneralInfoDashboard = new DashboardViewModel();
            m_SystemExceptions = new SystemExceptionsViewModel();
            m_SelectedMainView = "Dashboard";
            ShowGeneralInfoDashboardView = true;
            InitializeCommands();

            m_UpdateTimer = new Timer(TimerCallback);
            m_UpdateTimer.Change(10000, 10000);
        }

        #region Properties

        public DelegateCommand<string> ChangeDashboardCommand { get; set; }

        /// <summary>
        /// Returns the most recently constructed instance, or null before any is built; Dispose
        /// does not reset it.
        /// </summary>
        public static HomePageViewModel Instance { get { return m_Instance; } }

        /// <summary>
        /// Showing reapplies the stored selection through SetActiveView; hiding forces all five
        /// Show flags to false but keeps m_SelectedMainView, so showing again brings back the same
        /// view.
        /// </summary>
        public bool IsViewModelShown
        {
            get { return m_IsViewModelShown; }
            set
            {
                m_IsViewModelShown = value;
                if (m_IsViewModelShown)
                {
                    SetActiveView(m_SelectedMainView);
                }
                else
                {
                    ShowSystemExceptions = false;
                    ShowGeneralInfoDashboardView = false;
                    ShowSACDashboardView = false;
                    ShowNetworkMap = false;
                    ShowPhysicalMap = false;
                }
                OnPropertyChanged("IsViewModelShown");
            }
        }

        /// <summary>
        /// A null or empty value keeps the current view and flags as they are, yet PropertyChanged
        /// is still raised.
        /// </summary>
        public string SelectedMainView
        {
            get { return m_SelectedMainView; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    m_SelectedMainView = value;
                    SetActiveView(m_SelectedMainView);
                }
                OnPropertyChanged("SelectedMainView");
            }
        }

        /// <summary>
        /// Computed on every read by querying both services, so each binding refresh makes two
        /// service checks; with Core up and DAL down it returns Core "Online" and DAL "Offline" on
        /// two lines.
        /// </summary>
        public string ServicesStatusForImageToolTip
        {
            get
            {
                var coreServiceUp = "Online";
                var dalServiceUp = "Online";
                if (!CoreManager.GetInstance().IsCoreServiceRunning())
                {
                    coreServiceUp = "Offline";
                }
                if (!DALManager.GetInstance().Queries.IsDALServiceRunning())
                {
                    dalServiceUp = "Offline";
                }
                return String.Format("Vanguard NCM Core Service Status : {0}\nVanguard NCM DAL Service Status : {1}",
                    coreServiceUp, dalServiceUp);
            }
        }

        /// <summary>
        /// These three flags have no field of their own: they read and write IsViewModelShown on
        /// the child view models, so the child's state is what the binding sees.
        /// </summary>
        public bool ShowGeneralInfoDashboardView
        {
            get { return m_GeneralInfoDashboard.IsViewModelShown; }
            set
            {
                m_GeneralInfoDashboard.IsViewModelShown = value;
                OnPropertyChanged("ShowGeneralInfoDashboardView");
            }
        }

        public bool ShowSACDashboardView
        {
            get { return m_SACDashboard.IsViewModelShown; }
            set
            {
                m_SACDashboard.IsViewModelShown = value;
                OnPropertyChanged("ShowSACDashboardView");
            }
        }

        public bool ShowSystemExceptions
        {
            get { return m_SystemExceptions.IsViewModelShown; }
            set
            {
                m_SystemExceptions.IsViewModelShown = value;
                OnPropertyChanged("ShowSystemExceptions");
            }
        }

        /// <summary>
        /// Unlike the dashboard flags, the two map flags are kept only in this class.
        /// </summary>
        public bool ShowNetworkMap
        {
            get { return m_ShowNetworkMap; }
            set
            {
                m_ShowNetworkMap = value;
                OnPropertyChanged("ShowNetworkMap");
            }
        }

        public bool ShowPhysicalMap
        {
            get { return m_ShowPhysicalMap; }
            set
            {
                m_ShowPhysicalMap = value;
                OnPropertyChanged("ShowPhysicalMap");
            }
        }

        /// <summary>
        /// Written by the timer callback; true when at least one of the two services is reported as
        /// not running.
        /// </summary>
        public bool IsOffline
        {
            get { return m_IsOffline; }
            set
            {
                m_IsOffline = value;
                OnPropertyChanged("IsOffline");
            }
        }

        public SystemExceptionsViewModel SystemExceptions
        {
            get { return m_SystemExceptions; }
            set
            {
                m_SystemExceptions = value;
                OnPropertyChanged("SystemExceptions");
            }
        }

        public BaseDashboardViewModel GeneralInfoDashboard
        {
            get { return m_GeneralInfoDashboard; }
            set
            {
                m_GeneralInfoDashboard = value;
                OnPropertyChanged("GeneralInfoDashboard");
            }
        }

        public BaseDashboardViewModel SACDashboard
        {
            get { return m_SACDashboard; }
            set
            {
                m_SACDashboard = value;
                OnPropertyChanged("SACDashboard");
            }
        }

        #endregion

        static private HomePageViewModel m_Instance = null;
        static private readonly ILog m_Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private string m_SelectedMainView;

        private SystemExceptionsViewModel m_SystemExceptions;
        private BaseDashboardViewModel m_GeneralInfoDashboard;
        private BaseDashboardViewModel m_SACDashboard;

        private bool m_IsViewModelShown;
        private bool m_ShowNetworkMap;
        private bool m_ShowPhysicalMap;

        private bool m_IsOffline = false;

        private readonly Timer m_UpdateTimer;

        void TimerCallback(object state)
        {
            // The DAL is checked first and the || short-circuits, so Core is queried only when the
            // DAL is up; DAL up and Core down gives true. Raising the tooltip's change makes
            // bindings read it again, which repeats both checks.
            IsOffline = !DALManager.GetInstance().Queries.IsDALServiceRunning() || !CoreManager.GetInstance().IsCoreServiceRunning();
            OnPropertyChanged("ServicesStatusForImageToolTip");
        }

        private void InitializeCommands()
        {
            // The command passes its string parameter straight to ChangeDashboard.
            this.ChangeDashboardCommand = new DelegateCommand<string>((dashboardName) => ChangeDashboard(dashboardName));
        }

        private void ChangeDashboard(string dashboardName)
        {
        }

        /// <summary>
        /// Each flag comes from a plain comparison, so "SystemSwitches" shows only the SAC
        /// dashboard, an unknown name such as "Reports" sets all five to false, and null or empty
        /// changes nothing. Errors thrown by the child setters are logged with their stack trace
        /// and not rethrown.
        /// </summary>
        private void SetActiveView(string viewName)
        {
            try
            {
                m_Logger.Debug("SetActiveView: " + viewName);
                if (!String.IsNullOrEmpty(viewName))
                {
                    ShowGeneralInfoDashboardView = viewName == "Dashboard";
                    ShowSACDashboardView = viewName == "SystemSwitches";
                    ShowSystemExceptions = viewName == "SystemExceptions";
                    ShowNetworkMap = viewName == "NetworkMap";
                    ShowPhysicalMap = viewName == "PhysicalMap";
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("Failed to load requested view.", ex);
                m_Logger.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Routed through SelectedMainView so the empty-name rule and the change notification apply
        /// to views chosen elsewhere.
        /// </summary>
        private void OnChangeSelectedMainViewEvent(string view)
        {
            SelectedMainView = view;
        }

        /// <summary>
        /// Detaches from Globals and stops the status timer when the home page is closed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // On the finalizer path (disposing false) neither the Globals handler nor the timer is
            // touched.
            if (disposing)
            {
                Globals.Instance.OnChangeSelectedMainViewEvent -= OnChangeSelectedMainViewEvent;
                m_UpdateTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds the address given to the three-argument constructor; it stays null after the
        /// parameterless one.
        /// </summary>
        private string serverIP;
    }

}
