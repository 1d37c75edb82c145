/*
 * Builds and maintains a WPF canvas map of network switches, the devices recorded on their ports,
 * and the links between switches, all read from Globals.Instance.DALQueries. LoadNetwork clears
 * the DragCanvas, creates a node for each switch that has port data and nodes for the devices on
 * its ports, joins each port to its switch with a connector, then infers switch-to-switch links in
 * AddSwitchConnector and saves any positions it had to compute back through SetData. Database
 * change events only raise m_NeedToUpdateMap; a ten-second timer picks that up and, through
 * UpdateComponentDataBaseChanged and NeedToReload, reloads the map on the dispatcher thread when
 * counts or port states differ from the last snapshot. LocateElement reuses ShowAllElements with a
 * target IP or MAC to select a matching node and bring the map view forward. Canvas edits are
 * guarded by the canvas's LockCanvas, reloads by a lock on this instance, and timer updates by
 * m_MapLock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Threading;

using Renrelor.Utilities;
using Renrelor.DAL.Common;
using Renrelor.DAL.Client;
using Renrelor.ViewModels;
using Renrelor.Views;
using Renrelor.UserControls;
using static Renrelor.DAL.Common.Enums;
using CommonUI.UserControls;
using CommonUI.Converters;

using Microsoft.Practices.Prism.Commands;
using log4net;

namespace Renrelor
{
    /// <summary>
    /// View model for the physical map view; it owns the contents of the canvas it is given and
    /// rebuilds them whenever the drawn switch data changes.
    /// </summary>
    public class PhysicalMapViewModel : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Canvas that receives every node and connector; its LockCanvas object guards each child
        /// addition, removal and enumeration in this class.
        /// </summary>
        private DragCanvas m_DragCanvas;
        private bool m_IsViewModelShown;
        /// <summary>
        /// Snapshot of the switch port rows taken at the last LoadNetwork; NeedToReload compares it
        /// with the current query results, and IsLinkHasKnownMAC and AddSwitchConnector read it
        /// while building links.
        /// </summary>
        private List<SwitchMACEntity> m_SwitchMAC = null;
        /// <summary>
        /// Snapshot of the switch configuration rows from the last LoadNetwork, compared the same
        /// way by NeedToReload.
        /// </summary>
        private List<SwitchConfigurationEntity> m_SwitchConfiguration = null;

        /// <summary>
        /// The constructor assigns each new instance here, so a later instance replaces an earlier
        /// one.
        /// </summary>
        static public PhysicalMapViewModel NetworkMap = null;

        /// <summary>
        /// Maps a node key of the form IP-UPPERCASEMAC to its ContentControl; LoadNetwork replaces
        /// it on each reload and CreateNode keeps the first control added for a repeated key.
        /// </summary>
        private Dictionary<string, ContentControl> m_CanvasDictionary = new Dictionary<string, ContentControl>();

        /// <summary>
        /// Brush given to the visible connector of each link for its selected state.
        /// </summary>
        private static System.Windows.Media.Brush m_SelectedBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(134, 195, 32));
        private static System.Windows.Media.Brush m_OfflineBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(215, 62, 0));

        /// <summary>
        /// Raised by OnDataBaseChanged and cleared at the start of UpdateComponentDataBaseChanged;
        /// the timer acts only while it is true.
        /// </summary>
        private bool m_NeedToUpdateMap = false;
        /// <summary>
        /// IP given to a device whose MAC matches no allowed component; tooltips and connector
        /// headers fall back to the MAC when they see it.
        /// </summary>
        private const string UNKNOWN_IP = "?";

        /// <summary>
        /// Targets for LocateElement; ShowAllElements selects matching nodes only while one of them
        /// is non-empty, and m_ElementFound records whether it did.
        /// </summary>
        private string m_IPToLocate;
        private string m_MACToLocate;
        private bool m_ElementFound;

        private static readonly ILog m_Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Serializes timer callbacks, since System.Threading.Timer can start a new callback while
        /// the previous one is still running.
        /// </summary>
        object m_MapLock = new object();

        #endregion

        #region ctor
        /// <summary>
        /// The allowed-component count is stored before LoadNetwork so the first NeedToReload does
        /// not report a change, and the database handler and timer are attached only after the
        /// first map has been built.
        /// </summary>
        public PhysicalMapViewModel(DragCanvas dragCanvas)
        {
            NetworkMap = this;
            m_IsViewModelShown = false;
            m_numberOfAllowedComponents = Globals.Instance.DALQueries.AllowedComponents.Count;

            // The dropdown list is sorted with Globals.IPComparer; its first entry becomes the
            // initial selection, or null when there are no allowed components.
            ComponentCollection = new ObservableCollection<AllowedComponentEntity>(Globals.Instance.DALQueries.AllowedComponents.OrderBy(a => a.IPAddress, new Globals.IPComparer()));
            SelectedComponent = ComponentCollection.FirstOrDefault();

            m_DragCanvas = dragCanvas;

            InitializeCommands();
            LoadNetwork();

            DALManager.GetInstance().OnDataBaseChanged += OnDataBaseChanged;

            m_UpdateTimer = new Timer(new TimerCallback(TimerCallback));
            // First tick after 10000 ms and then every 10000 ms, so a database change can take up
            // to about ten seconds to reach the map.
            m_UpdateTimer.Change(10000, 10000);
        }

        #endregion ctor

        #region private members

        #region Commands
        /// <summary>
        /// Bound from the view; runs UnselectAll.
        /// </summary>
        public DelegateCommand UnselectAllCommand { get; set; }

        #endregion Commands

        #endregion private members

        #region Public Properties

        private ObservableCollection<AllowedComponentEntity> m_ComponentCollection;
        public ObservableCollection<AllowedComponentEntity> ComponentCollection
        {
            get { return m_ComponentCollection; }
            set
            {
                m_ComponentCollection = value;
                OnPropertyChanged("ComponentCollection");
            }
        }

        private AllowedComponentEntity m_SelectedComponent;
        public AllowedComponentEntity SelectedComponent
        {
            get { return m_SelectedComponent; }
            set
            {
                m_SelectedComponent = value;
                OnPropertyChanged("SelectedComponent");
            }
        }

        /// <summary>
        /// Showing the map refreshes the component list and reloads the canvas at once if the data
        /// changed; hiding it clears the node selection. OnDataBaseChanged also ignores events
        /// while this is false.
        /// </summary>
        public bool IsViewModelShown
        {
            get
            {
                return m_IsViewModelShown;
            }
            set
            {
                m_IsViewModelShown = value;
                if (m_IsViewModelShown)
                {
                    UpdateComponentDataBaseChanged();
                }
                else
                {
                    UnselectAll();
                }
                OnPropertyChanged("IsViewModelShown");
            }
        }


        #endregion Public Properties 

        #region Initialize Private Methods

        private void InitializeCommands()
        {
            this.UnselectAllCommand = new DelegateCommand(this.UnselectAll);
        }

        #endregion Initialize Private Methods

        #region Public Methods

        /// <summary>
        /// Empties MoveThumb's shared selection list first, then applies that empty selection to
        /// the canvas so every item shows as unselected.
        /// </summary>
        public void UnselectAll()
        {
            MoveThumb.ClearSelectedList();
            MoveThumb.SetSelectedItems(m_DragCanvas);
        }

        public void LocateElement(string ipToLocate, string macToLocate)
        {
            try
            {
                m_IPToLocate = ipToLocate;
                m_MACToLocate = macToLocate;
                m_ElementFound = false;

                ShowAllElements();

                if (m_ElementFound)
                {
                    if (SystemExceptionsViewModel.Instance.ContentWrapperWindow != null)
                    {
                        SystemExceptionsViewModel.Instance.CloseExceptionDetailsWindow();
                    }

                    Globals.Instance.SelectedMainView = "PhysicalMap";
                }
                else
                {
                    RenrelorMessageBox.ShowDialogInvoke("The selected element couldn't be located.", "Warning", RenrelorMessageBoxViewModel.MessageBoxButtonsOptions.Ok);
                }

                // Clearing the targets keeps later ShowAllElements calls, such as the one at the
                // end of every reload, from selecting nodes again.
                m_IPToLocate = m_MACToLocate = "";
            }
            catch (Exception ex)
            {
                m_Logger.Error("LocateElement Exception:", ex);
            }

        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Builds the hover text from whichever component fields are filled in, one per line. A
        /// component of known type gets a header of IP and type name, or only the type name when
        /// the IP is the unknown marker. A throughput line appears only above 1, so the value 1
        /// that LoadNetwork assigns to switches and idle ports never shows. A component whose type
        /// is not in ComponentTypes gets a tooltip only when it is a port violation with port data.
        /// </summary>
        private void AddToolTipToContentControl(ContentControl contentControl, AllowedComponentEntity component, SwitchMACEntity switchMAC)
        {
            ComponentTypeEntity type = Globals.Instance.DALQueries.ComponentTypes.FirstOrDefault(x => x.ID == component.ComponentType);
            if (type != null)
            {
                string contentStr = string.Empty;
                string headerStr;
                if (component.IPAddress == UNKNOWN_IP)
                {
                    headerStr = string.Format("{0}", type.Name);
                }
                else
                {
                    headerStr = string.Format("{0} - {1}", component.IPAddress, type.Name);
                }

                if (!String.IsNullOrEmpty(component.MAC))
                {
                    contentStr += "MAC: " + component.MAC + "\n";
                }
                if (!String.IsNullOrEmpty(component.UserDefinedName))
                {
                    contentStr += "Name: " + component.UserDefinedName + "\n";
                }
                if (!String.IsNullOrEmpty(component.Hostname))
                {
                    contentStr += "Hostname: " + component.Hostname + "\n";
                }
                if (!String.IsNullOrEmpty(component.OS))
                {
                    contentStr += "OS: " + component.OS + "\n";
                }
                if (switchMAC != null)
                {
                    contentStr += "Port: " + switchMAC.Port + "\n";
                }
                if (component.LastThroughput > 1)
                {
                    contentStr += LongToThroughput.Convert(component.LastThroughput, true, 1024);
                }

                contentControl.ToolTip = new HeaderedToolTip() { Header = headerStr, Content = contentStr };
            }
            else
            {
                if (component.ComponentType == (ushort)ComponentEnum.LinkDuplicateMACportViolation && switchMAC != null)
                {
                    string contentStr = string.Empty;
                    string headerStr = "Port Violation";

                    contentStr += "Current MAC: " + switchMAC.CurrentMAC + "\n";
                    contentStr += "Ref MAC: " + switchMAC.RefMAC + "\n";
                    contentStr += "Port: " + switchMAC.Port + "\n";
                    contentControl.ToolTip = new HeaderedToolTip() { Header = headerStr, Content = contentStr };
                }
            }
        }

        /// <summary>
        /// Wraps a new NetworkItem in a ContentControl placed at nodeLocation on the canvas and
        /// returns the item so callers can connect it. The tooltip goes on the wrapper, not the
        /// item. switchMAC is set for port nodes and switchConfiguration for switch nodes;
        /// AddSwitchConnector relies on the latter to find switch nodes.
        /// </summary>
        private NetworkItem CreateNode(string name, System.Windows.Point nodeLocation,
                                        AllowedComponentEntity dataContext, string key, SwitchMACEntity switchMAC, SwitchConfigurationEntity switchConfiguration)
        {
            lock (m_DragCanvas.LockCanvas)
            {
                ContentControl newNode = new ContentControl();
                NetworkItem newItem = new NetworkItem(m_DragCanvas, true);
                newItem.SwitchMAC = switchMAC;
                newItem.SwitchConfiguration = switchConfiguration;
                AddToolTipToContentControl(newNode, dataContext, switchMAC);
                newNode.Content = newItem;
                // UpdateConnectorData and ShowAllElements later cast this DataContext back to
                // AllowedComponentEntity.
                newItem.DataContext = dataContext;

                Canvas.SetLeft(newNode, nodeLocation.X);
                Canvas.SetTop(newNode, nodeLocation.Y);

                m_DragCanvas.Children.Add(newNode);

                // A repeated key, such as the same MAC seen on two ports, still adds a second node
                // to the canvas but leaves the first control in the dictionary.
                if (!m_CanvasDictionary.ContainsKey(key))
                {
                    m_CanvasDictionary.Add(key, newNode);
                }

                return newItem;
            }
        }

        /// <summary>
        /// Adds two connectors with identical endpoints and tooltip: first one with transparent
        /// brushes and 10 as its last constructor argument, then the visible one with 3, using
        /// m_SelectedBrush when selected and notSelectedBrush otherwise.
        /// </summary>
        private void AddConnector(NetworkItem sourceNetworkItem, NetworkItem destinationNetworkItem, string toolTipContent, System.Windows.Media.Brush notSelectedBrush)
        {
            Connector transparentConnector = new Connector(Brushes.Transparent, Brushes.Transparent, null, 10);
            UpdateConnectorData(transparentConnector, sourceNetworkItem, destinationNetworkItem, toolTipContent);
            Connector connector = new Connector(m_SelectedBrush, notSelectedBrush, null, 3);
            UpdateConnectorData(connector, sourceNetworkItem, destinationNetworkItem, toolTipContent);
        }

        private void UpdateConnectorData(Connector connector, NetworkItem sourceNetworkItem,
                                                        NetworkItem destinationNetworkItem, string strContent)
        {
            lock (m_DragCanvas.LockCanvas)
            {
                if (sourceNetworkItem.IsSelected || destinationNetworkItem.IsSelected)
                {
                    connector.IsSelected = true;
                }

                var sourceComponent = (AllowedComponentEntity)sourceNetworkItem.DataContext;
                var destComponent = (AllowedComponentEntity)destinationNetworkItem.DataContext;
                
                connector.ToolTip = new HeaderedToolTip()
                {
                    Header = string.Format("{0} - {1}", (sourceComponent.IPAddress != UNKNOWN_IP ? sourceComponent.IPAddress : sourceComponent.MAC.ToUpper()), (destComponent.IPAddress != UNKNOWN_IP ? destComponent.IPAddress : destComponent.MAC.ToUpper())),
                    Content = strContent
                };
                // Z-index -1 draws the line behind the nodes, which keep the default of 0.
                Canvas.SetZIndex(connector, -1);

                // Binding to each item's AnchorPointProperty makes the line endpoints follow the
                // nodes when they are dragged, without rebuilding the connector.
                connector.SetBinding(Connector.SourceProperty, new Binding() { Source = sourceNetworkItem });
                connector.SetBinding(Connector.DestinationProperty, new Binding() { Source = destinationNetworkItem });
                connector.SetBinding(Connector.SourcePointProperty, new Binding()
                {
                    Source = sourceNetworkItem,
                    Path = new PropertyPath(NetworkItem.AnchorPointProperty)
                });

                connector.SetBinding(Connector.DestinationPointProperty, new Binding()
                {
                    Source = destinationNetworkItem,
                    Path = new PropertyPath(NetworkItem.AnchorPointProperty)
                });


                m_DragCanvas.Children.Add(connector);
            }
        }

        /// <summary>
        /// Rebuilds the whole map. Under a lock on this instance it disposes the existing
        /// NetworkItems, clears the canvas and selection, takes fresh switch snapshots, lays out
        /// switch and port nodes, links switches, writes back positions it had to compute, and
        /// finally reapplies visibility. An exception is logged and leaves whatever had already
        /// been drawn.
        /// </summary>
        private void LoadNetwork()
        {
            lock (this)
            {
                try
                {
                    //Clean the scatter to add new components
                    m_CanvasDictionary = new Dictionary<string, ContentControl>();
                    lock (m_DragCanvas.LockCanvas)
                    {
                        foreach (var child in m_DragCanvas.Children)
                        {
                            var control = child as ContentControl;
                            if (control != null)
                            {
                                var networkItem = control.Content as NetworkItem;
                                if (networkItem != null)
                                {
                                    // Each NetworkItem is disposed before the canvas is cleared,
                                    // since clearing only removes the controls from the canvas.
                                    networkItem.Dispose();
                                }
                            }
                        }
                        m_DragCanvas.Children.Clear();
                        // The shared selection is emptied as well, so it no longer refers to items
                        // that have left the canvas.
                        MoveThumb.ClearSelectedList();
                    }

                    m_SwitchMAC = Globals.Instance.DALQueries.SwitchMACs;
                    m_SwitchConfiguration = Globals.Instance.DALQueries.SwitchConfigurations;

                    // Default slots run left to right at Y 600, 590 apart; a switch without port
                    // data still uses up its slot, so with the second switch skipped the first and
                    // third sit at X 250 and 1430.
                    const double sxPosition = 250; // start position of X axis for the switch
                    double switchX = sxPosition;
                    const int tyPosition = 5;

                    List<Entity> newSwitchList = new List<Entity>();
                    List<Entity> newPortList = new List<Entity>();
                    List<NetworkItem> switchItemsOnMap = new List<NetworkItem>();

                    // Ordering by ID keeps the default slots stable between reloads.
                    foreach (SwitchConfigurationEntity switchConfiguration in m_SwitchConfiguration.OrderBy(x => x.ID))
                    {
                        // check if there are data in the switch port (special case of switch not relevant anymore)
                        if (m_SwitchMAC.FirstOrDefault(switchMAC => switchConfiguration.ID == switchMAC.SwitchId &&
                                                                   !String.IsNullOrEmpty(switchMAC.CurrentMAC)) == null)
                        {
                            switchX += 590;
                            continue;
                        }

                        // add switch
                        var component = Globals.Instance.DALQueries.AllowedComponents.FirstOrDefault(c => c.IPAddress == switchConfiguration.IP);
                        if (component == null)
                        {
                            // The switch component is not in the allowed components table, take the LastActivity from the switch configuration table
                            component = new AllowedComponentEntity(switchConfiguration.IP, (ushort)ComponentEnum.Switch, switchConfiguration.LastActivity);
                            component.MAC = string.Empty;
                            component.LastThroughput = 1;
                            Globals.Instance.UpdateComponentVendorName(component, switchConfiguration.Vendor);
                            component.UserDefinedName = switchConfiguration.Description;
                        }

                        Point newPoint;
                        // A stored position wins; otherwise the default slot is used and written
                        // into the row, which is queued in newSwitchList so the position is saved
                        // after the loop.
                        if (switchConfiguration.PointX != null && switchConfiguration.PointY != null)
                        {
                            newPoint = new Point((double)switchConfiguration.PointX, (double)switchConfiguration.PointY);
                        }
                        else
                        {
                            newPoint = new Point(switchX, 600);
                            switchConfiguration.PointX = newPoint.X;
                            switchConfiguration.PointY = newPoint.Y;
                            newSwitchList.Add(switchConfiguration);
                        }
                        switchX += 590;

                        string key = component.IPAddress + "-" + component.MAC.ToUpper();
                        NetworkItem switchItem = CreateNode(switchConfiguration.IP, newPoint, component, key, null, switchConfiguration);
                        switchItemsOnMap.Add(switchItem);

                        // Set the starting point of the pole
                        int x = (int)newPoint.X - 55 - 155;
                        const int y = tyPosition;

                        // Ports of other switches are skipped, so each port row is placed once,
                        // under its own switch.
                        foreach (SwitchMACEntity port in m_SwitchMAC)
                        {
                            if (switchConfiguration.ID != port.SwitchId)
                            {
                                continue;
                            }

                            string portMac;
                            // RefMAC is preferred over CurrentMAC to identify the device, and a
                            // port with neither is not drawn.
                            if (!String.IsNullOrEmpty(port.RefMAC))
                            {
                                portMac = port.RefMAC.ToUpper();
                            }
                            else if (!String.IsNullOrEmpty(port.CurrentMAC))
                            {
                                portMac = port.CurrentMAC.ToUpper();
                            }
                            else
                            {
                                continue;
                            }

                            // portMac is already uppercase, so uppercasing each stored MAC makes
                            // the match case-insensitive; an unmatched MAC yields a new entity
                            // with the unknown IP marker.
                            var portComponent = Globals.Instance.DALQueries.AllowedComponents.FirstOrDefault(c => c.MAC.ToUpper() == portMac);
                            if (portComponent == null)
                            {
                                portComponent = new AllowedComponentEntity()
                                {
                                    IPAddress = UNKNOWN_IP,
                                    MAC = portMac
                                };
                            }

                            bool isWaningLinkStatus = false;
                            // An expected device that is no longer present (empty CurrentMAC with
                            // a non-empty RefMAC) gets throughput 0 and the warning flag; a found
                            // component with zero throughput is raised to 1. These values are set
                            // on the entity taken from AllowedComponents.
                            if (port.CurrentMAC == string.Empty && port.RefMAC != string.Empty)
                            {
                                portComponent.LastThroughput = 0;
                                isWaningLinkStatus = true;
                            }
                            else if (portComponent.LastThroughput != 0)
                            {
                                isWaningLinkStatus = false;
                            }
                            else
                            {
                                portComponent.LastThroughput = 1;
                                isWaningLinkStatus = false;
                            }

                            // add port Component

                            if (portComponent.MAC.Contains(","))
                            {
                                if (IsLinkHasKnownMAC(port))
                                {
                                    continue;
                                }
                                portComponent.ComponentType = (ushort)ComponentEnum.LinkMulticastComponent;
                            }
                            else if (!String.Equals(port.CurrentMAC, port.RefMAC, StringComparison.OrdinalIgnoreCase) && !isWaningLinkStatus)
                            {
                                portComponent.ComponentType = (ushort)ComponentEnum.LinkDuplicateMACportViolation;
                            }

                            key = portComponent.IPAddress + "-" + portComponent.MAC.ToUpper();
                            Point portPoint;
                            if (port.PointX != null && port.PointY != null)
                            {
                                portPoint = new Point((double)port.PointX, (double)port.PointY);
                            }
                            else
                            {
                                // Ports form a grid of 7 columns, 70 apart, starting 210 left of
                                // the switch X and at Y 5; port 9 of a switch at X 250 gets column
                                // 2 and row 1, i.e. (40 + 140, 5 + 70) = (180, 75).
                                portPoint = new Point(x + ((port.Port % 7) * 70), y + (port.Port / 7) * 70);
                                port.PointX = portPoint.X;
                                port.PointY = portPoint.Y;
                                newPortList.Add(port);
                            }

                            // The port node carries its SwitchMAC row, and its connector to the
                            // switch is labelled with the port number.
                            NetworkItem portItem = CreateNode(switchConfiguration.IP, portPoint,
                                                                  portComponent, key, port, null);
                            string configStr = string.Format("Connect On Port: {0}", port.Port);

                            AddConnector(portItem, switchItem, configStr, Brushes.Gray);
                        }
                    }
                    // Switch-to-switch links are added only after every switch node exists, since
                    // they need the full list.
                    AddSwitchConnector(switchItemsOnMap);

                    // Only rows that received computed positions are saved, so the next load finds
                    // stored coordinates and skips the default layout for them.
                    if (newPortList.Count > 0)
                    {
                        Globals.Instance.DALQueries.SetData(ModificationType.Update, EntityTypes.SwitchMAC, newPortList);
                    }

                    if (newSwitchList.Count > 0)
                    {
                        Globals.Instance.DALQueries.SetData(ModificationType.Update, EntityTypes.SwitchConfiguration, newSwitchList);
                    }


                    UpdateShownElements();
                }

                catch (Exception ex)
                {
                    m_Logger.Error("LoadNetwork Exception:", ex);

                }
            }
        }

        // check if this is a Multicast link with the switches mac's.
        bool IsLinkHasKnownMAC(SwitchMACEntity linkItem)
        {
            try
            {
                string[] arrMAC = linkItem.CurrentMAC.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string mac in arrMAC)
                {
                    if (mac == null)
                    {
                        continue;
                    }
                    string upperMAC = mac.ToUpper();
                    foreach (SwitchMACEntity switchItemLink in m_SwitchMAC)
                    {
                        if (upperMAC == switchItemLink.CurrentMAC.ToUpper())
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("IsLinkHasKnownMAC Exception:", ex);
            }
            return false;
        }

        // Link between switches - real connection "9900 to 9800"
        private void AddSwitchConnector(List<NetworkItem> switchItemsOnMap)
        {
            try
            {
                Dictionary<SwitchConfigurationEntity, NetworkItem> map = new Dictionary<SwitchConfigurationEntity, NetworkItem>();

                Dictionary<int, SwitchConfigurationEntity> switchConfig = new Dictionary<int, SwitchConfigurationEntity>();
                Dictionary<SwitchConfigurationEntity, List<string>> switchConfigMACs = new Dictionary<SwitchConfigurationEntity, List<string>>();
                Dictionary<Tuple<SwitchConfigurationEntity, int>, List<SwitchConfigurationEntity>> links = new Dictionary<Tuple<SwitchConfigurationEntity, int>, List<SwitchConfigurationEntity>>();

                foreach (NetworkItem item in switchItemsOnMap)
                {
                    if (item.SwitchConfiguration != null)
                    {
                        switchConfig.Add(item.SwitchConfiguration.ID, item.SwitchConfiguration);
                        map.Add(item.SwitchConfiguration, item);
                    }
                }
                if (map.Count < 2)
                {
                    return;
                }
                // create the list for the linking phase
                foreach (SwitchMACEntity port in m_SwitchMAC)
                {
                    if (!port.IsLink && !String.IsNullOrEmpty(port.CurrentMAC))
                    {
                        if (switchConfigMACs.ContainsKey(switchConfig[port.SwitchId]))
                        {
                            switchConfigMACs[switchConfig[port.SwitchId]].Add(port.CurrentMAC.ToUpper());
                        }
                        else
                        {
                            switchConfigMACs.Add(switchConfig[port.SwitchId], new List<string> { port.CurrentMAC.ToUpper() });
                        }
                    }
                }
                foreach (SwitchMACEntity port in m_SwitchMAC)
                {
                    if (port.IsLink)
                    {
                        string[] arrMAC = port.CurrentMAC.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        List<SwitchConfigurationEntity> switchAddresses = new List<SwitchConfigurationEntity>();
                        foreach (string mac in arrMAC)
                        {
                            if (mac == null)
                            {
                                continue;
                            }
                            string upperMAC = mac.ToUpper();
                            foreach (KeyValuePair<SwitchConfigurationEntity, List<string>> item in switchConfigMACs)
                            {
                                // For each MAC only the first switch not yet listed is taken, so a
                                // candidate list never holds a switch twice.
                                if (!switchAddresses.Contains(item.Key) && item.Value.Contains(upperMAC))
                                {
                                    switchAddresses.Add(item.Key);
                                    break;
                                }
                            }
                        }
                        links.Add(new Tuple<SwitchConfigurationEntity, int>(switchConfig[port.SwitchId], port.Port), switchAddresses);
                    }
                }
                // For example, with link A:1 seeing only hosts of B and link B:5 seeing only hosts
                // of A, A:1 resolves to B; B:5 is recognised as B's side, supplies port 5 and is
                // removed together with A:1, and one connector "IP: A on port 1 / IP: B on port 5"
                // is drawn.
                while (links.Count > 0)
                {
                    List<Tuple<SwitchConfigurationEntity, int>> linksToRemove = new List<Tuple<SwitchConfigurationEntity, int>>();
                    var link = links.FirstOrDefault(x => x.Value.Count == 1);
                    // FirstOrDefault on the dictionary returns a default pair with a null Key when
                    // no entry has exactly one candidate, which ends the loop and leaves the
                    // remaining links undrawn.
                    if (link.Key == null)
                    {
                        break;
                    }
                    linksToRemove.Add(link.Key);
                    SwitchConfigurationEntity destination = link.Value.FirstOrDefault();
                    if (destination != null)
                    {
                        int destinationPort = -1;
                        // Every other link owned by the destination switch is consumed; if there
                        // are several, the last one seen supplies the port, and -1 stays when
                        // there is none. Links that listed the destination now list the source
                        // switch in its place, without duplicating it, which can leave them with a
                        // single candidate for a later pass.
                        foreach (KeyValuePair<Tuple<SwitchConfigurationEntity, int>, List<SwitchConfigurationEntity>> item in links)
                        {
                            if (item.Key != link.Key)
                            {
                                if (item.Key.Item1 == destination)
                                {
                                    destinationPort = item.Key.Item2;
                                    linksToRemove.Add(item.Key);
                                    continue;
                                }
                                else if (item.Value.Contains(destination))
                                {
                                    item.Value.Remove(destination);
                                    if (!item.Value.Contains(link.Key.Item1))
                                        item.Value.Add(link.Key.Item1);
                                }
                            }
                        }
                        string configStr = string.Format("IP: {0} on port {1}\r\nIP: {2} on port {3}",
                                                        link.Key.Item1.IP, link.Key.Item2,
                                                        destination.IP, destinationPort);
                        AddConnector(map[link.Key.Item1], map[destination], configStr, Brushes.Gray);
                    }
                    // Removal waits until after the scan because the dictionary cannot change
                    // while it is being enumerated.
                    foreach (Tuple<SwitchConfigurationEntity, int> item in linksToRemove)
                    {
                        links.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("AddSwitchConnector Exception:", ex);
            }
        }

        /// <summary>
        /// Makes every canvas child visible and, while a locate target is set, checks both ends of
        /// each connector: the source first and, only if it does not match, the destination, by
        /// exact IP or case-insensitive MAC. Only nodes reached through a connector can be located,
        /// and several matching nodes may all be selected.
        /// </summary>
        private void ShowAllElements()
        {
            try
            {
                if (m_DragCanvas != null && m_DragCanvas.Children != null)
                {
                    lock (m_DragCanvas.LockCanvas)
                    {
                        foreach (UIElement uiElement in m_DragCanvas.Children)
                        {
                            uiElement.Visibility = System.Windows.Visibility.Visible;
                            if (uiElement is ContentControl && ((ContentControl)uiElement).Content != null)
                            {
                                var connector = uiElement as Connector;
                                if (connector != null)
                                {
                                    NetworkItem sourceNetworkItem = connector.Source;
                                    NetworkItem destNetworkItem = connector.Destination;
                                    if (sourceNetworkItem != null)
                                    {
                                        //Locate element
                                        if (!string.IsNullOrEmpty(m_IPToLocate) || !string.IsNullOrEmpty(m_MACToLocate))
                                        {
                                            var sourceItem = (AllowedComponentEntity)sourceNetworkItem.DataContext;
                                            var destItem = (AllowedComponentEntity)destNetworkItem.DataContext;
                                            if (sourceItem.IPAddress == m_IPToLocate ||
                                                (sourceItem.MAC != null && m_MACToLocate != null && sourceItem.MAC.ToLower() == m_MACToLocate.ToLower()))
                                            {
                                                sourceNetworkItem.IsSelected = true;
                                                m_ElementFound = true;
                                            }
                                            else if (destItem.IPAddress == m_IPToLocate ||
                                                     (destItem.MAC != null && m_MACToLocate != null && destItem.MAC.ToLower() == m_MACToLocate.ToLower()))
                                            {
                                                destNetworkItem.IsSelected = true;
                                                m_ElementFound = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("Error from ShowAllElements in Physical map", ex);
            }
        }

        /// <summary>
        /// Two components are the same when both are non-null and share the IP and, ignoring case,
        /// the MAC.
        /// </summary>
        private bool IsSameComponent(AllowedComponentEntity component1, AllowedComponentEntity component2)
        {
            return component1 != null && component2 != null && component1.IPAddress == component2.IPAddress &&
                   component1.MAC.ToUpper() == component2.MAC.ToUpper();
        }

        /// <summary>
        /// Called at the end of LoadNetwork, so drag saving is switched on only after the map has
        /// been built.
        /// </summary>
        private void UpdateShownElements()
        {
            //Enable saving the component position on drag completed
            Globals.Instance.SaveComponentOnDragCompleted = true;
            ShowAllElements();
        }

        /// <summary>
        /// Allowed-component count seen at the last check; NeedToReload updates it when it differs,
        /// so each count change is reported once.
        /// </summary>
        int m_numberOfAllowedComponents = 0;
        /// <summary>
        /// Reports a change when any of the three row counts differs from the snapshot, a port row
        /// has disappeared or changed link status, current MAC or port status, or a switch row has
        /// disappeared or changed IP. Other edits, such as moved positions or changed component
        /// fields with an unchanged count, do not trigger a reload.
        /// </summary>
        private bool NeedToReload()
        {
            bool isChanged = false;
            if (m_numberOfAllowedComponents != Globals.Instance.DALQueries.AllowedComponents.Count)
            {
                m_numberOfAllowedComponents = Globals.Instance.DALQueries.AllowedComponents.Count;
                isChanged = true;
            }
            if ((m_SwitchMAC.Count != Globals.Instance.DALQueries.SwitchMACs.Count) ||
                (m_SwitchConfiguration.Count != Globals.Instance.DALQueries.SwitchConfigurations.Count) ||
                isChanged)
            {
                return true;
            }

            //compare the components values
            foreach (SwitchMACEntity item in m_SwitchMAC)
            {
                var component = Globals.Instance.DALQueries.SwitchMACs.FirstOrDefault(s => s.ID == item.ID);
                if (component == null)
                {
                    return true;
                }
                if (component.CurrentLinkStatus != item.CurrentLinkStatus ||
                    component.CurrentMAC != item.CurrentMAC ||
                    component.CurrentPortStatus != item.CurrentPortStatus)
                {
                    return true;
                }
            }

            foreach (SwitchConfigurationEntity item in m_SwitchConfiguration)
            {
                var config = Globals.Instance.DALQueries.SwitchConfigurations.FirstOrDefault(s => s.ID == item.ID);
                if (config == null || config.IP != item.IP)
                {
                    return true;
                }
            }

            // no changes
            return false;
        }

        /// <summary>
        /// Clears the pending flag, rebuilds the dropdown list while keeping an existing selection,
        /// then, if NeedToReload reports a change, runs LoadNetwork on the UI dispatcher and blocks
        /// the caller until it finishes. It is called both from the timer thread and from the
        /// IsViewModelShown setter.
        /// </summary>
        private void UpdateComponentDataBaseChanged()
        {
            try
            {
                m_NeedToUpdateMap = false;

                List<AllowedComponentEntity> allowedComponents = Globals.Instance.DALQueries.AllowedComponents;

                ComponentCollection = new ObservableCollection<AllowedComponentEntity>(allowedComponents.OrderBy(a => a.IPAddress, new Globals.IPComparer()));
                if (SelectedComponent == null)
                {
                    SelectedComponent = ComponentCollection.FirstOrDefault();
                }

                bool needToReload = this.NeedToReload();
                // Waits in 10 ms steps for any drag to finish, so the canvas is not cleared under
                // an item the user is moving; it waits only when a reload is due.
                while (needToReload && MoveThumb.IsDragMode)
                {
                    Thread.Sleep(10);
                }

                // LoadNetwork touches WPF controls, so it is queued on the application dispatcher
                // rather than run on the timer's thread.
                DispatcherOperation dispatcherOperation = Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        try
                        {
                            if (needToReload)
                            {
                                this.LoadNetwork();
                            }
                        }
                        catch (Exception ex)
                        {
                            m_Logger.Error("UpdateComponentDataBaseChanged Exception:", ex);
                        }
                    }));
                // Waiting keeps the timer callback, which holds m_MapLock, from returning before
                // the reload ends, so a second tick cannot start another reload meanwhile.
                if (dispatcherOperation.Status == DispatcherOperationStatus.Pending || dispatcherOperation.Status == DispatcherOperationStatus.Executing)
                {
                    dispatcherOperation.Wait();
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("UpdateComponentDataBaseChanged Exception:", ex);
            }
        }

        /// <summary>
        /// Marks the map as stale only for the three tables it draws from, and only while shown;
        /// the next timer tick does the work, so several changes within ten seconds lead to one
        /// update.
        /// </summary>
        private void OnDataBaseChanged(EntityTypes tableID)
        {
            try
            {
                if (this.IsViewModelShown && 
                    (tableID == EntityTypes.AllowedComponent || tableID == EntityTypes.SwitchMAC || 
                    tableID == EntityTypes.SwitchConfiguration))

                {
                    m_NeedToUpdateMap = true;
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("OnDataBaseChanged Exception:", ex);
            }
        }

        Timer m_UpdateTimer;
        /// <summary>
        /// Runs on a thread-pool thread every ten seconds; it skips the update while the flag is
        /// clear or Globals.IsContexMenuInShowQueryOpen is set, leaving the flag raised so a later
        /// tick retries.
        /// </summary>
        private void TimerCallback(object state)
        {
            lock (m_MapLock)
            {
                if (m_NeedToUpdateMap && !Globals.IsContexMenuInShowQueryOpen)
                {
                    this.UpdateComponentDataBaseChanged();
                }
            }
        }

        #endregion Private Methods

    }

}
