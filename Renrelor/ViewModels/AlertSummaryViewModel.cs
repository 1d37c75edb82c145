/*
 * Wraps one ExceptionEntity for a summary window and loads the events it refers to. The
 * constructor copies the status, time and a converted component name from the entity, builds a
 * fixed number of placeholder rows, and then starts a background load of the exception's events by
 * ID. IsEventsBusy is true until that load ends, whether it succeeds or throws. The locate command
 * acts on the selected event and prefers a MAC address found in the event's description.
 */
using Renrelor.DAL.Common;
using Renrelor.Utilities;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;

namespace Renrelor.ViewModels
{
	public class AlertSummaryViewModel : BaseViewModel
	{
		public DelegateCommand LocateElementOnMapCommand { get; set; }

		public ExceptionEntity Exception { get; set; }

		/// <summary>
		/// Starts true, so the events area reads as busy from construction until LoadEvents clears
		/// it.
		/// </summary>
		private bool m_IsEventsBusy = true;
		public bool IsEventsBusy
		{
			get { return m_IsEventsBusy; }
			set
			{ m_IsEventsBusy = value; OnPropertyChanged("IsEventsBusy"); }
		}

		/// <summary>
		/// Holds only bare objects; InitializeEmptyRows fills it with
		/// Globals.MAX_NUMBER_OF_EMPTY_ROWS_IN_TABLE of them.
		/// </summary>
		private ObservableCollection<object> m_CollectionEmpty;
		public ObservableCollection<object> CollectionEmpty
		{
			get { return m_CollectionEmpty; }
			set
			{ m_CollectionEmpty = value; OnPropertyChanged("CollectionEmpty"); }
		}

		private ObservableCollection<EventEntity> m_EventsCollection = new ObservableCollection<EventEntity>();
		public ObservableCollection<EventEntity> EventsCollection
		{
			get { return m_EventsCollection; }
			set
			{ m_EventsCollection = value; OnPropertyChanged("EventsCollection"); }
		}

		private EventEntity m_SelectedEvent;
		public EventEntity SelectedEvent
		{
			get { return m_SelectedEvent; }
			set
			{ m_SelectedEvent = value; OnPropertyChanged("SelectedEvent"); }
		}

		private string m_Status;
		public string Status
		{
			get { return m_Status; }
			set
			{ m_Status = value; OnPropertyChanged("Status"); }
		}

		private string m_ElementType;
		public string ElementType
		{
			get { return m_ElementType; }
			set
			{ m_ElementType = value; OnPropertyChanged("ElementType"); }
		}

		private string m_LastHandeledBy;
		public string LastHandeledBy
		{
			get { return m_LastHandeledBy; }
			set
			{ m_LastHandeledBy = value; OnPropertyChanged("LastHandeledBy"); }
		}

		private DateTime m_LastUpdate;
		public DateTime LastUpdate
		{
			get { return m_LastUpdate; }
			set
			{ m_LastUpdate = value; OnPropertyChanged("LastUpdate"); }
		}

		public AlertSummaryViewModel(ExceptionEntity exceptionEntity)
		{
			Exception = exceptionEntity;
			// exceptionEntity must not be null, because Status is read from it here. The fields
			// are set directly instead of through the properties, so no change notifications are
			// raised during construction.
			m_Status = exceptionEntity.Status.ToString();
			m_LastUpdate = exceptionEntity.Time;
			// ElementType stays null when the IP is null or empty.
			if (!string.IsNullOrEmpty(exceptionEntity.IP))
				m_ElementType = CommonUI.Converters.StringToComponentName.Convert(exceptionEntity.IP);

			InitializeCommands();
			InitializeEmptyRows();

			// Called last, after the command and empty rows exist, and returns at once while the
			// events load on a worker task.
			LoadEvents();
		}

		private void InitializeCommands()
		{
			LocateElementOnMapCommand = new DelegateCommand(LocateElementOnMap);
		}


		private void InitializeEmptyRows()
		{
			ObservableCollection<object> emptyCollection = new ObservableCollection<object>();
			for (int i = 0; i < Globals.MAX_NUMBER_OF_EMPTY_ROWS_IN_TABLE; i++)
				emptyCollection.Add(new object());
			CollectionEmpty = emptyCollection;
		}

		/// <summary>
		/// Builds a local collection and assigns EventsCollection once at the end, so the view sees
		/// only the finished list. IDs for which GetEvent returns null are skipped; for example,
		/// IDs {4, 7, 9} with 7 missing give two rows. If anything throws, the error is logged and
		/// EventsCollection keeps its previous collection, which starts empty. IsEventsBusy is
		/// cleared after the catch, so it ends false in both cases.
		/// </summary>
		private void LoadEvents()
		{
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				try
				{
					if (Exception != null && Exception.EventsId != null)
					{
						ObservableCollection<EventEntity> evs = new ObservableCollection<EventEntity>();
						foreach (int eventId in Exception.EventsId)
						{
							EventEntity ee = Globals.Instance.DALQueries.GetEvent(eventId);
							if (ee != null)
								evs.Add(ee);
						}
						EventsCollection = evs;
					}
				}
				catch (System.Exception ex) { m_Logger.Error("Load Events", ex); }
				IsEventsBusy = false;
			});
		}

		/// <summary>
		/// The logger is named after the declaring type, which is found by reflection when the type
		/// is initialized.
		/// </summary>
		protected static readonly log4net.ILog m_Logger = log4net.LogManager.GetLogger
   ( System.Reflection.MethodBase.GetCurrentMethod( ).DeclaringType );



		/// <summary>
		/// The "Locate on map" button of the summary window: looks for the selected event's element
		/// on the physical map and, when it is there, shows the map with the element highlighted.
		/// </summary>
		private void LocateElementOnMap()
		{
			EventEntity evt = this.SelectedEvent;
			if (evt == null)
				return;
			// The event's own SourceMAC is only a fallback; a match in the description replaces
			// it.
			string ipAddress = evt.SourceIP;
			string macAddress = evt.SourceMAC;
			// Get the MAC address inside the event
			Regex r = new Regex(@"((?:(?'1'[0-9a-fA-F]{2})(?:\:)(?'2'[0-9a-fA-F]{2})(?:\:)(?'3'[0-9a-fA-F]{2})(?:\:)(?'4'[0-9a-fA-F]{2})(?:\:)(?'5'[0-9a-fA-F]{2})(?:\:)(?'6'[0-9a-fA-F]{2})))");
			// The pattern takes the first run of six colon-separated two-digit hex pairs in either
			// case. For example, "link lost 0A:1b:2C:3d:4E:5f port 3" yields "0A:1b:2C:3d:4E:5f",
			// while dash-separated addresses do not match. A null description is treated as empty
			// and cannot match.
			Match m = r.Match(evt.Description ?? string.Empty);
			if (m.Success)
			{
				macAddress = m.Value;
			}
			// When neither the description nor SourceMAC gives a MAC, a fixed marker string is
			// passed instead of null or empty.
			if (string.IsNullOrEmpty(macAddress))
			{
				macAddress = "NO_MAC_TO_LOCATE";
			}
			PhysicalMapViewModel.NetworkMap.LocateElement(ipAddress, macAddress);
		}
	}
}
