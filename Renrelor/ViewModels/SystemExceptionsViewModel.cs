/*
 * Shows a list of system exception records fetched through the DAL, with filters for IP, severity,
 * status, free text and time range, plus paging and sorting. The constructor sets default filters,
 * fills the IP list from the allowed components and runs a first query. RunQuery copies the
 * current filter properties into the m_Last* fields. UpdateExceptionRows reads only those copies,
 * so editing a filter has no effect until the query runs again. Each refresh queries on a
 * background task under a lock on the instance, merges the results into a cache keyed by Id, and
 * publishes a sorted copy. A quick range is moved to end at the current time on each refresh, and
 * database change notifications trigger a refresh only while the view is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Renrelor.Utilities;
using static Renrelor.DAL.Common.Enums;
using Renrelor.DAL.Common;
using Renrelor.DAL.Client;
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using Renrelor.Views;
using System.Runtime.CompilerServices;

namespace Renrelor.ViewModels
{
    #region ViewModelExceptions

    public class SystemExceptionsViewModel : BaseViewModel
    {
        #region Members

        /// <summary>
        /// One logger for the class, named after the declaring type, shared by every instance.
        /// </summary>
        private static readonly log4net.ILog m_Logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Maps an exception Id to the entity object held in m_SystemExceptionsCollection.
        /// UpdateExceptionRows adds and removes entries in both together, so a refresh can find an
        /// existing row and update it in place instead of adding a second copy.
        /// </summary>
        private Dictionary<int, ExceptionEntity> m_SystemEventsDictionary = new Dictionary<int, ExceptionEntity>();

        /// <summary>
        /// Filler rows for the grid, built once by InitializeEmptyRows.
        /// </summary>
        private ObservableCollection<object> m_CollectionEmpty;

        /// <summary>
        /// Working list merged by UpdateExceptionRows, in the order rows first arrived.
        /// ShownSystemExceptionsCollection exposes a sorted copy of it, not this list.
        /// </summary>
        private ObservableCollection<ExceptionEntity> m_SystemExceptionsCollection = new ObservableCollection<ExceptionEntity>();
        /// <summary>
        /// Replaced as a whole on every refresh or sort rather than edited item by item, so
        /// bindings see a new collection through the property change.
        /// </summary>
        private ObservableCollection<ExceptionEntity> m_ShownSystemExceptionsCollection = new ObservableCollection<ExceptionEntity>();
        private ExceptionEntity m_SelectedRow = null;

        private ObservableCollection<string> m_IPCollection;
        private string m_SelectedIP;

        /// <summary>
        /// Total number of matches reported by the query, which can be larger than the number of
        /// rows loaded.
        /// </summary>
        private int m_NumberOfSystemExceptions;
        private int m_NumberOfShownSystemExceptions;
        /// <summary>
        /// Row limit passed to GetExceptions. It starts at 200, grows by 200 with each ShowMore up
        /// to 10000, and RunQuery resets it to 200.
        /// </summary>
        private int m_MaxNumberOfSearch = 200;
        private bool m_HasMoreEvents;

        private ObservableCollection<string> m_SeverityCollection = null;
        private string m_SelectedSeverity;
        private ObservableCollection<string> m_StatusCollection = null;
        private string m_SelectedStatus;

        /// <summary>
        /// "Quick" means a range measured back from now. Any other value means the fixed
        /// StartPeriod and EndPeriod are used.
        /// </summary>
        private string m_TimeRangeSelection;
        /// <summary>
        /// Copy of IsQuickTimeRange taken by RunQuery. When it is true, each refresh moves the
        /// range so it ends now. Only in that case do showing the view or a database change trigger
        /// a refresh.
        /// </summary>
        private bool m_IsLastUpdate = false;
        private bool m_IsQuickTimeRange;
        private DateTime m_StartPeriod;
        private DateTime m_EndPeriod;
        /// <summary>
        /// Length of the quick range, counted in the unit held in m_SelectedMinutesBack; 24 with
        /// "Hours" means one day.
        /// </summary>
        private int? m_MinutesBack;

        private ObservableCollection<string> m_MinutesBackOptions;
        private string m_SelectedMinutesBack;

        private string m_FilterText;
        private string m_SortField;
        private bool m_SortAscending;

        /// <summary>
        /// Set from outside through IsViewModelShown; it gates the automatic refreshes.
        /// </summary>
        private bool m_IsViewModelShown = false;
        /// <summary>
        /// The m_Last* fields are the filter values as of the last RunQuery. Background refreshes
        /// read these and never the live properties.
        /// </summary>
        private string m_LastFilterText;
        private string m_LastSelectedIP;
        private string m_LastSelectedSeverity;
        private string m_LastSelectedStatus;
        private DateTime m_LastStartPeriod;
        private DateTime m_LastEndPeriod;
        private int? m_LastMinutesBack;
        private string m_LastSelectedMinutesBack;

        /// <summary>
        /// Last instance constructed; every constructor call overwrites it.
        /// </summary>
        private static SystemExceptionsViewModel m_Instance;

        /// <summary>
        /// The details dialog while it is open; CloseExceptionDetailsWindow uses it to close the
        /// dialog from outside.
        /// </summary>
        ContentWrapperWindow m_ContentWrapperWindow = null;

        #endregion Member

        #region C'tor

        /// <summary>
        /// Sets the default filters, fills the IP list and runs the first query before the view
        /// binds.
        /// </summary>
        public SystemExceptionsViewModel()
        {
            m_Instance = this;
            m_IsViewModelShown = false;
            m_TimeRangeSelection = "Quick";
            m_IsQuickTimeRange = true;
            m_EndPeriod = System.DateTime.Now;
            // The fixed range defaults to the 24 hours before construction, so switching away from
            // "Quick" starts from a sensible range.
            m_StartPeriod = m_EndPeriod.Subtract(new TimeSpan(1, 0, 0, 0));

            m_MinutesBackOptions = new ObservableCollection<string>() { "Minutes", "Hours" };
            m_MinutesBack = 24;
            m_SelectedMinutesBack = "Hours";

            m_SeverityCollection = new ObservableCollection<string>() { "All", "Low", "Medium", "High" };
            m_SelectedSeverity = "All";
            m_StatusCollection = new ObservableCollection<string>() { "All", "New + Open", "New", "Open", "Close" };
            m_SelectedStatus = "New + Open";

            m_IPCollection = new ObservableCollection<string>();
            m_IPCollection.Add("All");
            // Goes through the property, so a change notification is raised as well.
            SelectedIP = "All";

            // Adds each allowed component's address once, ordered with the same IP comparer the
            // grid uses; the Contains check skips an address that is already listed.
            foreach (AllowedComponentEntity component in Globals.Instance.DALQueries.AllowedComponents.OrderBy(a => a.IPAddress, new Globals.IPComparer()))
            {
                if (!m_IPCollection.Contains(component.IPAddress))
                    m_IPCollection.Add(component.IPAddress);
            }

            // The commands must exist before RunQuery, because the refresh path can call
            // RaiseCanExecute.
            InitializeEmptyRows();
            InitializeCommands();
            // Starts the first background query; the constructor returns before it finishes.
            RunQuery();

            // The handler refreshes only for the exception table, and only while the view is shown
            // with a quick range.
            DALManager.GetInstance().OnDataBaseChanged += OnDataBaseChanged;
        }

        #endregion // C'tor

        #region Commands

        public DelegateCommand ExceptionDetailsCommand { get; set; }
        public DelegateCommand CloseExceptionCommand { get; set; }
        public DelegateCommand<string> FilterCommand { get; set; }
        public DelegateCommand RunQueryCommand { get; set; }
        public DelegateCommand ShowMoreCommand { get; set; }

        #endregion

        #region Properties

        public static SystemExceptionsViewModel Instance
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// Set by the hosting view when it shows or hides this model.
        /// </summary>
        public bool IsViewModelShown
        {
            get { return m_IsViewModelShown; }
            set
            {
                m_IsViewModelShown = value;
                // Showing the view refreshes at once only for a quick range, so the window catches
                // up with the current time. A fixed range keeps its loaded rows.
                if (m_IsViewModelShown && m_IsLastUpdate)
                {
                    UpdateExceptionRows();
                    // The selected row may have changed status or left the list, so the command
                    // states are checked again.
                    this.RaiseCanExecute();
                }

                OnPropertyChanged("IsViewModelShown");
            }
        }

        public ObservableCollection<object> CollectionEmpty
        {
            get
            {
                return m_CollectionEmpty;
            }

            set
            {
                m_CollectionEmpty = value;
                OnPropertyChanged("CollectionEmpty");
            }
        }

        public ObservableCollection<ExceptionEntity> ShownSystemExceptionsCollection
        {
            get
            {
                return m_ShownSystemExceptionsCollection;
            }

            set
            {
                m_ShownSystemExceptionsCollection = value;
                OnPropertyChanged("ShownSystemExceptionsCollection");
            }
        }

        public ExceptionEntity SelectedRow
        {
            get
            {
                return m_SelectedRow;
            }

            set
            {
                m_SelectedRow = value;
                OnPropertyChanged("SelectedRow");
                // Every row command depends on the selection, so their enabled state is checked
                // again on each change.
                this.RaiseCanExecute();
            }
        }

        public ObservableCollection<string> IPCollection
        {
            get
            {
                return m_IPCollection;
            }

            set
            {
                m_IPCollection = value;
                OnPropertyChanged("IPCollection");
            }
        }

        public string SelectedIP
        {
            get
            {
                return m_SelectedIP;
            }

            set
            {
                m_SelectedIP = value;
                OnPropertyChanged("SelectedIP");
            }
        }

        public bool HasMoreEvents
        {
            get
            {
                return m_HasMoreEvents;
            }

            set
            {
                m_HasMoreEvents = value;
                OnPropertyChanged("HasMoreEvents");
            }
        }

        public int NumberOfSystemExceptions
        {
            get
            {
                return m_NumberOfSystemExceptions;
            }

            set
            {
                m_NumberOfSystemExceptions = value;
                OnPropertyChanged("NumberOfSystemExceptions");
            }
        }

        public int NumberOfShownSystemExceptions
        {
            get
            {
                return m_NumberOfShownSystemExceptions;
            }

            set
            {
                m_NumberOfShownSystemExceptions = value;
                OnPropertyChanged("NumberOfShownSystemExceptions");
            }
        }

        public ObservableCollection<string> SeverityCollection
        {
            get
            {
                return m_SeverityCollection;
            }

            set
            {
                m_SeverityCollection = value;
                OnPropertyChanged("ElementCollection");
            }
        }
        public string SelectedSeverity
        {
            get
            {
                return m_SelectedSeverity;
            }

            set
            {
                m_SelectedSeverity = value;
                OnPropertyChanged("SelectedSeverity");
            }
        }
        public ObservableCollection<string> StatusCollection
        {
            get
            {
                return m_StatusCollection;
            }

            set
            {
                m_StatusCollection = value;
                OnPropertyChanged("StatusCollection");
            }
        }
        public string SelectedStatus
        {
            get
            {
                return m_SelectedStatus;
            }

            set
            {
                m_SelectedStatus = value;
                OnPropertyChanged("SelectedStatus");
            }
        }

        public string TimeRangeSelection
        {
            get
            {
                return m_TimeRangeSelection;
            }

            set
            {
                m_TimeRangeSelection = value;
                // Only the exact string "Quick" turns the quick range on; any other selection
                // switches to the fixed start and end.
                this.IsQuickTimeRange = m_TimeRangeSelection == "Quick" ? true : false;
                OnPropertyChanged("TimeRangeSelection");
            }
        }
        public bool IsQuickTimeRange
        {
            get
            {
                return m_IsQuickTimeRange;
            }

            set
            {
                m_IsQuickTimeRange = value;
                OnPropertyChanged("IsQuickTimeRange");
            }
        }
        public DateTime StartPeriod
        {
            get
            {
                return m_StartPeriod;
            }
            set
            {
                // A value at or before the SQL minimum is dropped, the old start is kept and no
                // change is raised.
                if (value <= Globals.Instance.DateTimeMinValueInSQL2005)
                    return;

                m_StartPeriod = value;
                OnPropertyChanged("StartPeriod");
            }
        }
        public DateTime EndPeriod
        {
            get
            {
                return m_EndPeriod;
            }
            set
            {
                // Same guard as StartPeriod. Nothing here checks that the end comes after the
                // start.
                if (value <= Globals.Instance.DateTimeMinValueInSQL2005)
                    return;

                m_EndPeriod = value;
                OnPropertyChanged("EndPeriod");
            }
        }
        public int? MinutesBack
        {
            get
            {
                return m_MinutesBack;
            }
            set
            {
                // A cleared field (null) is ignored, and the previous value is kept, so a quick
                // range always has a length.
                if (value == null)
                    return;

                m_MinutesBack = value;
                OnPropertyChanged("MinutesBack");
            }
        }
        public ObservableCollection<string> MinutesBackOptions
        {
            get
            {
                return m_MinutesBackOptions;
            }

            set
            {
                m_MinutesBackOptions = value;
                OnPropertyChanged("MinutesBackOptions");
            }
        }
        public string SelectedMinutesBack
        {
            get
            {
                return m_SelectedMinutesBack;
            }

            set
            {
                m_SelectedMinutesBack = value;
                OnPropertyChanged("SelectedMinutesBack");
            }
        }
        public string FilterText
        {
            get
            {
                return m_FilterText;
            }

            set
            {
                m_FilterText = value;
                OnPropertyChanged("FilterText");
            }
        }

        public ContentWrapperWindow ContentWrapperWindow
        {
            get
            {
                return m_ContentWrapperWindow;
            }
        }

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Resets every filter to a preset and runs the query: no text, all IPs, status "New +
        /// Open", the given severity, and a quick range of 48 hours. The severity string must match
        /// an item of SeverityCollection; any other text applies no severity condition, because the
        /// switch in UpdateExceptionRows has no default.
        /// </summary>
        public void SetFilter(string severity)
        {
            this.FilterText = null;
            this.SelectedIP = "All";
            this.SelectedStatus = "New + Open";
            this.SelectedSeverity = severity;
            this.TimeRangeSelection = "Quick";
            // The fixed range is also set, to the two days before now, so it matches the quick
            // range if the user switches away from "Quick".
            this.EndPeriod = System.DateTime.Now;
            this.SelectedMinutesBack = "Hours";
            this.MinutesBack = 48;
            this.StartPeriod = this.EndPeriod.Subtract(new TimeSpan(2, 0, 0, 0));
            // RunQuery copies these new values before querying.
            this.RunQuery();
        }

        /// <summary>
        /// RunQuery and ShowMore have no can-execute check, so they are always enabled; the other
        /// three depend on the selected row.
        /// </summary>
        void InitializeCommands()
        {
            ExceptionDetailsCommand = new DelegateCommand(ExceptionDetails, CanShowExceptionDetails);
            CloseExceptionCommand = new DelegateCommand(CloseException, CanCloseException);
            FilterCommand = new DelegateCommand<string>(Filter, CanFilter);
            RunQueryCommand = new DelegateCommand(RunQuery);
            ShowMoreCommand = new DelegateCommand(ShowMore);
		}

        bool CanShowExceptionDetails()
        {
            return m_SelectedRow != null;
        }

        /// <summary>
        /// Opens a modal dialog that hosts an alert summary for the selected row. ShowDialog blocks
        /// until the dialog closes, and during that time the window is reachable through the static
        /// CurrentContentWrapperWindow and through the ContentWrapperWindow property.
        /// </summary>
        void ExceptionDetails()
        {
            try
            {
                m_ContentWrapperWindow = new ContentWrapperWindow();

                AlertSummaryViewModel alertSummaryViewModel = new AlertSummaryViewModel(m_SelectedRow);
                // The summary model serves as its own wrapper model, so the title is set on
                // itself.
                alertSummaryViewModel.CurrentWrapperViewModel = alertSummaryViewModel;
                alertSummaryViewModel.CurrentWrapperViewModel.WrapperWindowTitle = "Alert Summary";

                m_ContentWrapperWindow.DataContext = alertSummaryViewModel;



                // Published before ShowDialog, because code running inside the dialog can only
                // reach the window while it is open.
                ContentWrapperWindow.CurrentContentWrapperWindow = m_ContentWrapperWindow;
                m_ContentWrapperWindow.ShowDialog();
                // Runs only after ShowDialog returns, which clears the static reference once the
                // dialog is closed.
                ContentWrapperWindow.CurrentContentWrapperWindow = null;
            }
            catch (Exception ex)
            {
                m_Logger.Error("Failed to show exception details", ex);
            }
        }

        /// <summary>
        /// Closes the details dialog from outside, which lets the ShowDialog call in
        /// ExceptionDetails return. It requires the dialog to be open, since the field is null
        /// otherwise.
        /// </summary>
        public void CloseExceptionDetailsWindow()
        {
            m_ContentWrapperWindow.Close();
            m_ContentWrapperWindow = null;
        }

        /// <summary>
        /// Closing needs a selected row that is not already closed and a user allowed to change
        /// status; each failed check disables the command.
        /// </summary>
        bool CanCloseException()
        {
            if (m_SelectedRow == null)
                return false;

            if (m_SelectedRow.Status == Status.Close)
                return false;

            if (!Globals.Instance.IsActionPermitted(SecurityPermissions.ExceptionChangeStatus))
                return false;

            return true;
        }

        /// <summary>
        /// The status update is saved before the comment insert. If the insert fails, the event
        /// stays closed without its comment. The entity is marked Close in memory before saving, and
        /// a failed save puts its old status back and adds no comment.
        /// </summary>
        void CloseException()
        {
            try
            {
                // change  status to close in SystemEvents table
                string statusComment = string.Format("Status has changed from {0} to Close", m_SelectedRow.Status);
                // The old status was already captured in the message, so the comment reads "from
                // Open to Close" for an open row.
                Status previousStatus = m_SelectedRow.Status;
                m_SelectedRow.Status = Status.Close;
                // SetData takes a list of base entities, so the single row is wrapped in a list.
                List<Entity> exceptionList = new List<Entity>();
                exceptionList.Add(m_SelectedRow);
                if (!DALManager.GetInstance().Queries.SetData(ModificationType.Update, EntityTypes.Exception, exceptionList))
                {
                    m_SelectedRow.Status = previousStatus;
                    return;
                }

                // add comment to ExceptionsComments table
                List<Entity> commentList = new List<Entity>();
                // The comment time is in UTC, while the time ranges in this class are built from
                // local time and converted to UTC later.
                commentList.Add(new ExceptionCommentEntity(m_SelectedRow.Id, DateTime.UtcNow, "Milestone System", statusComment));
                // The row itself was changed in place, so the grid shows Close without a new
                // query. Whether it leaves the list depends on the next refresh and the status
                // filter.
                DALManager.GetInstance().Queries.SetData(ModificationType.Add, EntityTypes.ExceptionComment, commentList);
            }
            catch (Exception ex)
            {
                m_Logger.Error("Failed to Close exception.", ex);
            }
        }
        
        /// <summary>
        /// Every filter needs a selected row. The IP filter also needs the row to have an IP, while
        /// severity and status are always present.
        /// </summary>
        bool CanFilter (string param)
        {
            if (m_SelectedRow == null)
                return false;

            if (param == "IP" && string.IsNullOrEmpty(m_SelectedRow.IP))
                return false;

            return true;
        }
        /// <summary>
        /// Replaces every filter with a single value taken from the selected row. The other filters
        /// are reset to "All" and the text is cleared. The time range is kept, and the query runs
        /// again with the new filters.
        /// </summary>
        void Filter(string param)
        {
            try
            {
                // The field is read once into a local, so the row used below stays the same even
                // if the selection changes during the call.
                ExceptionEntity selectedException = this.m_SelectedRow;
                if (selectedException != null)
                {
                    this.FilterText = null;
                    this.SelectedIP = "All";
                    this.SelectedSeverity = "All";
                    this.SelectedStatus = "All";
                    // A parameter other than "IP", "Severity" or "Status" leaves every filter at
                    // "All", and the query still runs.
                    switch (param)
                    {
                        case "IP": this.SelectedIP = selectedException.IP; break;
                        // The selection must be one of the combo-box items: a severity's value is
                        // its index in SeverityCollection ("Low", "Medium", "High"), and a
                        // status's name is its item ("New", "Open", "Close").
                        case "Severity": this.SelectedSeverity = SeverityCollection[(int)selectedException.Severity]; break;
                        case "Status": this.SelectedStatus = selectedException.Status.ToString(); break;
                    }

                    // The time range properties were not touched, so RunQuery keeps the current
                    // range.
                    this.RunQuery();
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("Filter Exception:", ex);
            }
        }

        /// <summary>
        /// The null checks cover calls made before InitializeCommands has assigned the commands.
        /// </summary>
        void RaiseCanExecute()
        {
            if (CloseExceptionCommand != null)
                this.CloseExceptionCommand.RaiseCanExecuteChanged();

            if (ExceptionDetailsCommand != null)
                this.ExceptionDetailsCommand.RaiseCanExecuteChanged();

            if (FilterCommand != null)
                this.FilterCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Loads 200 more rows with the same filters: 200 becomes 400, and 9900 would become 10100,
        /// which is clamped to 10000. It does not copy the filter properties again, so filters
        /// edited without a new query stay unused. A quick range still moves to the current time.
        /// </summary>
        void ShowMore()
        {
            try
            {
                m_MaxNumberOfSearch += 200;
                if (m_MaxNumberOfSearch > 10000)
                    m_MaxNumberOfSearch = 10000;

                UpdateExceptionRows();
            }
            catch (Exception ex)
            {
                m_Logger.Error("ShowMore Exception:", ex);
            }
        }

        /// <summary>
        /// Copies every live filter into the m_Last* fields, then resets the row limit so a new
        /// filter starts again at the first 200 rows.
        /// </summary>
        void RunQuery()
        {
            m_IsLastUpdate = m_IsQuickTimeRange;
            m_LastFilterText = this.m_FilterText;
            m_LastSelectedIP = this.m_SelectedIP;
            m_LastSelectedSeverity = this.m_SelectedSeverity;
            m_LastSelectedStatus = this.m_SelectedStatus;
            m_LastEndPeriod = m_EndPeriod;
            m_LastStartPeriod = m_StartPeriod;
            m_LastMinutesBack = m_MinutesBack;
            m_LastSelectedMinutesBack = m_SelectedMinutesBack;
            m_MaxNumberOfSearch = 200;

            UpdateExceptionRows();
        }

        private void UpdateExceptionRows()
        {
            // For a quick range, the window is rebuilt from now on each refresh; with 24 "Hours"
            // it is 1440 minutes, so the end is now and the start is 1440 minutes earlier.
            if (m_IsLastUpdate)
            {
                // m_LastMinutesBack always has a value, because MinutesBack ignores a cleared
                // field.
                int minuteBack = m_LastSelectedMinutesBack == "Hours" ? m_LastMinutesBack.Value * 60 : m_LastMinutesBack.Value;
                m_LastEndPeriod = System.DateTime.Now;
                m_LastStartPeriod = m_LastEndPeriod.AddMinutes(-minuteBack);
            }

            // The query and merge run on a background task; the property setters below raise their
            // change notifications from that thread.
            Task.Factory.StartNew(() =>
            {
                // The lock serialises overlapping refreshes and the public Sort, which share the
                // working list, the dictionary and the shown collection.
                lock (this)
                {
                    int totalCount;
                    // The range is kept in local time and converted to UTC only for the query key.
                    TimeRangeKey key = new TimeRangeKey(EntityTypes.Exception, m_LastStartPeriod.ToUniversalTime(), m_LastEndPeriod.ToUniversalTime());
                    if (string.IsNullOrEmpty(m_LastFilterText) == false)
                        key.FreeText = m_LastFilterText;
                    // "All" adds no IP condition to the key.
                    if (m_LastSelectedIP != "All")
                        key.IPAddress = m_LastSelectedIP;

                    // The severity names map to DAL values: Low to Info, Medium to Warning, High
                    // to Error. "All" or any other text leaves the key's severity unset.
                    switch (m_LastSelectedSeverity)
                    {
                        case "Low": key.Severity = (short)Renrelor.DAL.Common.Enums.Severity.Info; break;
                        case "High": key.Severity = (short)Renrelor.DAL.Common.Enums.Severity.Error; break;
                        case "Medium": key.Severity = (short)Renrelor.DAL.Common.Enums.Severity.Warning; break;
                    }

                    switch (m_LastSelectedStatus)
                    {
                        case "Close": key.Status = (short)Renrelor.DAL.Common.Enums.Status.Close; break;
                        case "New": key.Status = (short)Renrelor.DAL.Common.Enums.Status.New; break;
                        case "Open": key.Status = (short)Renrelor.DAL.Common.Enums.Status.Open; break;
                        // "New + Open" uses the combined NewOpen value rather than two separate
                        // conditions.
                        case "New + Open": key.Status = (short)Renrelor.DAL.Common.Enums.Status.NewOpen; break;
                    }

                    // The row limit caps what is fetched, and totalCount returns the number of
                    // matches for the whole filter.
                    List<ExceptionEntity> results = Globals.Instance.DALQueries.GetExceptions(key, m_MaxNumberOfSearch, out totalCount);
                    foreach (var exception in results)
                    {
                        // A known Id only updates severity, status and event ids on the existing
                        // object. The object stays the same, so a selected row still refers to a
                        // row in the list.
                        if (m_SystemEventsDictionary.ContainsKey(exception.Id))
                        {
                            m_SystemEventsDictionary[exception.Id].Severity = exception.Severity;
                            m_SystemEventsDictionary[exception.Id].Status = exception.Status;
                            m_SystemEventsDictionary[exception.Id].EventsId = exception.EventsId;
                        }
                        else
                        {
                            m_SystemExceptionsCollection.Add(exception);
                            m_SystemEventsDictionary.Add(exception.Id, exception);
                        }
                    }

                    // Rows no longer returned are collected first and removed afterwards, because
                    // changing the collection while enumerating it throws.
                    List<ExceptionEntity> toRemoved = new List<ExceptionEntity>();
                    foreach (var element in m_SystemExceptionsCollection)
                    {
                        // Each loaded row is looked up in the results one by one. A row drops out
                        // when it no longer matches the filter or falls beyond the row limit.
                        if (results.FirstOrDefault(e => e.Id == element.Id) == null)
                        {
                            toRemoved.Add(element);
                            m_SystemEventsDictionary.Remove(element.Id);
                        }
                    }
                    foreach (var element in toRemoved)
                        m_SystemExceptionsCollection.Remove(element);

                    NumberOfShownSystemExceptions = m_SystemExceptionsCollection.Count;
                    NumberOfSystemExceptions = totalCount;

                    // More can be loaded only while rows are missing and the 10000 cap is not
                    // reached. A total of 350 with 200 loaded gives true, and 10000 loaded out of
                    // 12000 gives false.
                    HasMoreEvents = m_SystemExceptionsCollection.Count != totalCount && m_SystemExceptionsCollection.Count < 10000;
                    // The shown list is rebuilt with the last sort field and direction, so a
                    // refresh keeps the user's sort order.
                    ShownSystemExceptionsCollection = Sort(m_SystemExceptionsCollection);
                }
            });
        }

        /// <summary>
        /// Thirty placeholder objects, filler rows for the bound grid. They do not
        /// depend on the data.
        /// </summary>
        void InitializeEmptyRows()
        {
            // The count comes from a shared constant, not from the number of loaded rows.
            ObservableCollection<object> emptyRows = new ObservableCollection<object>();
            for (int i = 0; i < Globals.MAX_NUMBER_OF_EMPTY_ROWS_IN_TABLE; i++)
                emptyRows.Add(new object());

            this.CollectionEmpty = emptyRows;
        }

        /// <summary>
        /// Stores the sort field and direction so later refreshes keep them, then sorts the shown
        /// rows under the same lock as the refresh.
        /// </summary>
        public void Sort(string sortField, bool sortAscending)
        {
            try
            {
                m_SortField = sortField;
                m_SortAscending = sortAscending;
                lock (this)
                {
                    ShownSystemExceptionsCollection = Sort(ShownSystemExceptionsCollection);
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("Sort Exception:", ex);
            }
        }

        /// <summary>
        /// Returns a new collection and leaves the source unchanged. OrderBy is a stable sort, so
        /// equal keys keep their previous order. An unknown or unset field, which is the starting
        /// state, gives newest first in both directions.
        /// </summary>
        ObservableCollection<ExceptionEntity> Sort (ObservableCollection<ExceptionEntity> collection)
        {
            if (m_SortAscending)
            {
                switch (m_SortField)
                {
                    case "Time" : return new ObservableCollection<ExceptionEntity>(collection.OrderBy(a => a.Time));
                    case "RefNumber": return new ObservableCollection<ExceptionEntity>(collection.OrderBy(a => a.RefNumber));
                    case "Severity": return new ObservableCollection<ExceptionEntity>(collection.OrderBy(a => a.Severity));
                    case "Status": return new ObservableCollection<ExceptionEntity>(collection.OrderBy(a => a.Status));
                    case "ExceptionName": return new ObservableCollection<ExceptionEntity>(collection.OrderBy(a => a.ExceptionName));
                    // IP addresses use the same comparer as the IP list rather than plain string
                    // order.
                    case "IP": return new ObservableCollection<ExceptionEntity>(collection.OrderBy(a => a.IP, new Globals.IPComparer()));
                    default: return new ObservableCollection<ExceptionEntity>(collection.OrderByDescending(a => a.Time));
                }
            }
            else
            {
                switch (m_SortField)
                {
                    case "Time": return new ObservableCollection<ExceptionEntity>(collection.OrderByDescending(a => a.Time));
                    case "RefNumber": return new ObservableCollection<ExceptionEntity>(collection.OrderByDescending(a => a.RefNumber));
                    case "Severity": return new ObservableCollection<ExceptionEntity>(collection.OrderByDescending(a => a.Severity));
                    case "Status": return new ObservableCollection<ExceptionEntity>(collection.OrderByDescending(a => a.Status));
                    case "ExceptionName": return new ObservableCollection<ExceptionEntity>(collection.OrderByDescending(a => a.ExceptionName));
                    case "IP": return new ObservableCollection<ExceptionEntity>(collection.OrderByDescending(a => a.IP, new Globals.IPComparer()));
                    default: return new ObservableCollection<ExceptionEntity>(collection.OrderByDescending(a => a.Time));
                }
            }
        }

        /// <summary>
        /// DALManager raises this for changes to any table. A refresh runs only for the exception
        /// table while the view is shown with a quick range, so a fixed range never refreshes by
        /// itself.
        /// </summary>
        void OnDataBaseChanged (EntityTypes tableID)
        {
            try
            {
                if (this.IsViewModelShown && m_IsLastUpdate && tableID == EntityTypes.Exception)
                    UpdateExceptionRows();
            }
            catch (Exception ex)
            {
                m_Logger.Error("OnDataBaseChanged Exception:", ex);
            }
        }

        #endregion // Methods
    }

    #endregion
}
