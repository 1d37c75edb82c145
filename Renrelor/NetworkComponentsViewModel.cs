/*
 * Builds and maintains a network map on a drag canvas. Each allowed component becomes a draggable
 * node keyed by IP and MAC, and each traffic record between two known nodes becomes a pair of
 * connectors carrying protocol throughputs. Three filter lists (element types, vendors and
 * protocols) feed UpdateShownElements, which makes every canvas child visible and then collapses
 * whatever the filters exclude. Database change events only set a flag. A timer turns that flag
 * into UpdateComponentDataBaseChanged, which on the UI dispatcher either rebuilds the canvas
 * through LoadNetwork or swaps node data contexts and tooltips. UpdateDiscoveryElements switches
 * the data source from the shared queries to lists supplied by the caller.
 */
using CommonUI.Converters;
using CommonUI.Models;
using CommonUI.UserControls;
using Renrelor.DAL.Client;
using Renrelor.DAL.Common;
using static Renrelor.DAL.Common.Enums;
using Renrelor.UserControls;
using Renrelor.Utilities;
using Renrelor.ViewModels;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace Renrelor
{
    public class NetworkComponentsViewModel : BaseViewModel
    {
        private static readonly log4net.ILog m_Logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Each filter pairs an EntitySelectionViewModel with the ObservableCollection it shows. A
        /// wrapper whose IsSelected is false hides the matching nodes or connectors in
        /// UpdateShownElements.
        /// </summary>
        public EntitySelectionViewModel ElementTypeSelectionViewModel { get; set; }
        public ObservableCollection<EntityWrapper> ElementTypesList { get; private set; }

        public EntitySelectionViewModel VendorsSelectionViewModel { get; set; }
        public ObservableCollection<EntityWrapper> VendorsList { get; private set; }

        public EntitySelectionViewModel ProtocolsSelectionViewModel { get; set; }
        public ObservableCollection<EntityWrapper> ProtocolsList { get; private set; }

        /// <summary>
        /// UpdateShownElements compares brushes by reference, so m_OfflineBrush must stay the
        /// single instance passed for connectors built from NetworkTraffics. m_SelectedBrush is the
        /// selected brush of every visible connector.
        /// </summary>
        private static Brush m_SelectedBrush = new SolidColorBrush(Color.FromRgb(134, 195, 32));
        private static Brush m_OfflineBrush = new SolidColorBrush(Color.FromRgb(215, 62, 0));

        public DelegateCommand<ContentControl> LocateElementOnMapCommand { get; set; }
        public DelegateCommand OpenElementTypeSelectionCommand { get; set; }
        public DelegateCommand OpenVendorsSelectionCommand { get; set; }
        public DelegateCommand OpenProtocolsSelectionCommand { get; set; }
        public DelegateCommand UnselectAllCommand { get; set; }

        /// <summary>
        /// Maps a node key of the form IP + "-" + MAC to the ContentControl hosting its
        /// NetworkItem. LoadNetwork replaces it on each rebuild, and UpdateComponentDataBaseChanged
        /// compares its keys with the current components to decide whether a rebuild is needed.
        /// </summary>
        private Dictionary<string, ContentControl> m_CanvasDictionary = new Dictionary<string, ContentControl>();
        private DragCanvas m_DragCanvas;
        private bool m_IsViewModelShown;
        private bool m_IsShowRefProfileEnabled;
        /// <summary>
        /// The traffic lists last drawn by LoadNetwork. UpdateComponentDataBaseChanged compares
        /// them by reference with the current source lists, so a new list instance from the queries
        /// forces a rebuild even when its contents are equal.
        /// </summary>
        private List<NetworkTrafficEntity> m_NetworkTraffics;
        private List<NetworkTrafficEntity> m_LastNetworkTraffics;
        /// <summary>
        /// These are non-null only after UpdateDiscoveryElements. While set, they replace the
        /// database components and both traffic lists, and no member here sets them back to null.
        /// </summary>
        private List<AllowedComponentEntity> m_DiscoveryAllowedComponents;
        private List<NetworkTrafficEntity> m_DiscoveryNetworkTraffics;
        /// <summary>
        /// Assigned in the constructor, so it refers to the most recently constructed instance.
        /// </summary>
        public static NetworkComponentsViewModel NetworkMap;
        
        /// <summary>
        /// Held by TimerCallback for the whole refresh.
        /// </summary>
        private object m_MapLock = new object();
        /// <summary>
        /// Set by OnDataBaseChanged and read by TimerCallback on each tick.
        /// </summary>
        private bool m_NeedToUpdateMap;
        private Visibility m_DiscoveryCommandVisibility;
        private ObservableCollection<AllowedComponentEntity> m_ComponentCollection;
        private AllowedComponentEntity m_SelectedComponent;
        private Timer m_UpdateTimer;

        public NetworkComponentsViewModel(DragCanvas dragCanvas)
        {
            NetworkMap = this;
            m_IsViewModelShown = false;
            // Components are ordered by IP with Globals.IPComparer. The first becomes the initial
            // selection, or null when the list is empty.
            ComponentCollection = new ObservableCollection<AllowedComponentEntity>(Globals.Instance.DALQueries.AllowedComponents
                                                                                    .OrderBy(a => a.IPAddress, new Globals.IPComparer()));
            SelectedComponent = ComponentCollection.FirstOrDefault();
            m_DragCanvas = dragCanvas;
            // The three filter lists must exist before LoadNetwork, because LoadNetwork ends in
            // UpdateShownElements, which walks all of them.
            InitializeElementTypes();
            InitializeVendors();
            InitializeProtocols();
            InitializeCommands();
            LoadNetwork(Globals.Instance.DALQueries.AllowedComponents);
            // Subscribing only after the first load means change events never race the initial
            // build of the canvas.
            DALManager.GetInstance().OnDataBaseChanged += OnDataBaseChanged;
            m_UpdateTimer = new Timer(TimerCallback);
            // With System.Threading.Timer this gives a first tick after ten seconds and then one
            // every ten seconds, each on a thread-pool thread.
            m_UpdateTimer.Change(10000, 10000);
        }

        public ObservableCollection<AllowedComponentEntity> ComponentCollection
        {
            get
            {
                return m_ComponentCollection;
            }
            set
            {
                m_ComponentCollection = value;
                OnPropertyChanged("ComponentCollection");
            }
        }
        public AllowedComponentEntity SelectedComponent
        {
            get
            {
                return m_SelectedComponent;
            }
            set
            {
                m_SelectedComponent = value;
                OnPropertyChanged("SelectedComponent");
            }
        }
        public bool IsViewModelShown
        {
            get
            {
                return m_IsViewModelShown;
            }
            set
            {
                m_IsViewModelShown = value;
                // Showing the view runs an immediate refresh, which catches changes that
                // OnDataBaseChanged ignored while the view was hidden. Hiding it clears the node
                // selection instead.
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
        public bool IsShowRefProfileEnabled
        {
            get
            {
                return m_IsShowRefProfileEnabled;
            }

            set
            {
                m_IsShowRefProfileEnabled = value;
                // Filters are re-applied at once, so connectors drawn with m_OfflineBrush appear
                // or collapse as soon as the flag changes.
                UpdateShownElements();
                OnPropertyChanged("IsShowRefProfileEnabled");
            }
        }       
        public Visibility DiscoveryCommandVisibility
        {
            get
            {
                return m_DiscoveryCommandVisibility;
            }

            set
            {
                m_DiscoveryCommandVisibility = value;
                OnPropertyChanged("DiscoveryCommandVisibility");
            }
        }

        private void InitializeElementTypes()
        {
            ElementTypesList = new ObservableCollection<EntityWrapper>();
            ElementTypeSelectionViewModel = new EntitySelectionViewModel
            {
                ModelCollection = ElementTypesList
            };
            ElementTypeSelectionViewModel.OnResultViewChanged += OnResultViewChanged;
            // One wrapper is built per component type, sorted by name.
            foreach (ComponentTypeEntity componentType in Globals.Instance.DALQueries.ComponentTypes.OrderBy(c => c.Name))
            {
                // Every type starts selected except the one named ROUTER/SWITCH in any letter
                // case, so those nodes and their links start hidden.
                EntityWrapper entityWrapper = new EntityWrapper
                {
                    Type = typeof(ComponentTypeEntity),
                    Value = componentType,
                    DisplayName = componentType.Name,
                    IsSelected = componentType.Name.ToUpper() != "ROUTER/SWITCH"
                };
                // Any property change on a wrapper, including IsSelected, is reported as a change
                // of the whole list.
                entityWrapper.PropertyChanged += (sender, args) =>
                {
                    OnPropertyChanged("ElementTypesList");
                };
                ElementTypesList.Add(entityWrapper);
            }
        }
        private void InitializeVendors()
        {
            VendorsList = new ObservableCollection<EntityWrapper>();
            VendorsSelectionViewModel = new EntitySelectionViewModel
            {
                ModelCollection = VendorsList
            };
            VendorsSelectionViewModel.OnResultViewChanged += OnResultViewChanged;
            foreach (VendorTypeEntity vendorType in Globals.Instance.DALQueries.VendorTypes.OrderBy(c => c.Name))
            {
                // A vendor named ONVIF in any letter case gets no wrapper, so the vendor filter
                // can never hide components of that vendor.
                if (vendorType.Name.ToUpper() != "ONVIF")
                {
                    EntityWrapper entityWrapper = new EntityWrapper
                    {
                        Type = typeof(VendorTypeEntity),
                        Value = vendorType,
                        DisplayName = vendorType.Name,
                        IsSelected = true
                    };
                    entityWrapper.PropertyChanged += (sender, args) =>
                    {
                        OnPropertyChanged("VendorsList");
                    };
                    VendorsList.Add(entityWrapper);
                }
            }
        }
        private void InitializeProtocols()
        {
            // The protocol list starts empty. LoadNetwork fills it from the protocols seen on
            // drawn connectors.
            ProtocolsList = new ObservableCollection<EntityWrapper>();
            ProtocolsSelectionViewModel = new EntitySelectionViewModel
            {
                ModelCollection = ProtocolsList
            };
            ProtocolsSelectionViewModel.OnResultViewChanged += OnResultViewChanged;
        }
        /// <summary>
        /// The result view is not read. Any change in a filter dialog re-applies all three filters.
        /// </summary>
        private void OnResultViewChanged(ObservableCollection<EntityWrapper> resultView)
        {
            UpdateShownElements();
        }
        private void InitializeCommands()
        {
            LocateElementOnMapCommand = new DelegateCommand<ContentControl>(LocateElementOnMap);
            // Each open command only clears its dialog's search term, so the dialog opens showing
            // its full list.
            OpenElementTypeSelectionCommand = new DelegateCommand(() =>
            {
                ElementTypeSelectionViewModel.SearchTerm = string.Empty;
            });
            OpenVendorsSelectionCommand = new DelegateCommand(() =>
            {
                VendorsSelectionViewModel.SearchTerm = string.Empty;
            });
            OpenProtocolsSelectionCommand = new DelegateCommand(() =>
            {
                ProtocolsSelectionViewModel.SearchTerm = string.Empty;
            });
            UnselectAllCommand = new DelegateCommand(UnselectAll);
        }

        public void UnselectAll()
        {
            // Empties MoveThumb's selection list and then passes the canvas to SetSelectedItems,
            // in that order.
            MoveThumb.ClearSelectedList();
            MoveThumb.SetSelectedItems(m_DragCanvas);
        }
        public void LocateElementOnMap(ContentControl contentControl)
        {
            // The content must be a NetworkItem whose DataContext is an AllowedComponentEntity, or
            // the casts throw. The component is then located on the physical map by IP and MAC
            // through that view model's static NetworkMap.
            AllowedComponentEntity component = (AllowedComponentEntity)((NetworkItem)contentControl.Content).DataContext;
            PhysicalMapViewModel.NetworkMap.LocateElement(component.IPAddress, component.MAC);
        }

        private void AddToolTipToContentControl(ContentControl contentControl, AllowedComponentEntity component)
        {
            // When the component's type ID is not in ComponentTypes, no tooltip is assigned and
            // any earlier tooltip stays in place.
            ComponentTypeEntity componentType = Globals.Instance.DALQueries.ComponentTypes.FirstOrDefault(x => x.ID == component.ComponentType);

            if (componentType != null)
            {
                // Only non-empty fields add a line. For example, a name of N, no hostname and an
                // OS of W yield "Name: N\nOS: W\n" followed by the throughput text.
                string strContent = string.Empty;
                if (!string.IsNullOrEmpty(component.UserDefinedName))
                {
                    strContent += "Name: " + component.UserDefinedName + "\n";
                }
                if (!string.IsNullOrEmpty(component.Hostname))
                {
                    strContent += "Hostname: " + component.Hostname + "\n";
                }
                if (!string.IsNullOrEmpty(component.OS))
                {
                    strContent += "OS: " + component.OS + "\n";
                }
                strContent += LongToThroughput.Convert(component.LastThroughput, true, 1024);
                
                contentControl.ToolTip = new HeaderedToolTip
                {
                    Header = string.Format("{0} - {1}", component.IPAddress, componentType.Name),
                    Content = strContent
                };
            }
        }
        private NetworkItem CreateNode(string name, Point nodeLocation, AllowedComponentEntity dataContext, string key)
        {
            // Canvas changes happen under the canvas lock shared with the other methods here that
            // touch Children.
            lock (m_DragCanvas.LockCanvas)
            {
                ContentControl contentControl = new ContentControl();
                NetworkItem networkItem = new NetworkItem(m_DragCanvas, true);
                
                AddToolTipToContentControl(contentControl, dataContext);
                contentControl.Content = networkItem;
                networkItem.DataContext = dataContext;

                // The node is placed at the stored coordinates through the Canvas attached
                // properties.
                Canvas.SetLeft(contentControl, nodeLocation.X);
                Canvas.SetTop(contentControl, nodeLocation.Y);
                m_DragCanvas.Children.Add(contentControl);
                // With a duplicate key the control is still added to the canvas, but the
                // dictionary keeps the first control for that key.
                if (!m_CanvasDictionary.ContainsKey(key))
                {
                    m_CanvasDictionary.Add(key, contentControl);
                }

                return networkItem;
            }
        }

        /// <summary>
        /// Each link is drawn as two connectors sharing the same endpoints and tooltip. A
        /// transparent one 10 units thick gives a wide hit area, and a visible one 3 units thick
        /// carries the colour. The transparent one keeps the link's brush in its Tag, so the
        /// filters hide it together with the visible one.
        /// </summary>
        private void AddConnector(NetworkItem sourceNetworkItem, NetworkItem destinationNetworkItem, Dictionary<int, long> protocolThroughputs, Brush notSelectedBrush)
        {
            List<int> lstProtocolId = new List<int>();
            string strContentProtocols = "Protocols: ";
            // Protocols are listed by throughput, highest first. For throughputs {5: 100, 7: 300},
            // the IDs go in as 7 then 5.
            foreach (KeyValuePair<int, long> item in (from p in protocolThroughputs orderby p.Value descending select p))
            {
                // The ID is kept even when no ProtocolEntity matches it. Such an ID matches
                // nothing in ProtocolsList, so it never makes the connector visible.
                lstProtocolId.Add(item.Key);
                ProtocolEntity protocol = Globals.Instance.DALQueries.Protocols.FirstOrDefault(p => p.ID == item.Key);
                if (protocol != null)
                {
                    // The second argument to LongToThroughput.Convert is true only outside
                    // discovery mode.
                    strContentProtocols += "\r\n" + protocol.Protocol + " " + LongToThroughput.Convert(item.Value, (m_DiscoveryAllowedComponents == null), 1024);
                }    
            }
            // The transparent connector is added first. Both get Z-index -1, and among children
            // with equal Z-index WPF draws later ones on top, so the visible line sits above the
            // hit area.
            var clickableConnector = new Connector(Brushes.Transparent, Brushes.Transparent, lstProtocolId, 10) { Tag = notSelectedBrush };
            UpdateConnectorData(clickableConnector, sourceNetworkItem, destinationNetworkItem, strContentProtocols);

            var connector = new Connector(m_SelectedBrush, notSelectedBrush, lstProtocolId, 3);
            UpdateConnectorData(connector, sourceNetworkItem, destinationNetworkItem, strContentProtocols);
        }

        private void UpdateConnectorData(Connector connector, NetworkItem sourceNetworkItem, NetworkItem destinationNetworkItem, string strContentProtocols)
        {
            lock (m_DragCanvas.LockCanvas)
            {
                // A new connector starts selected when either endpoint is already selected, such
                // as a node that LoadNetwork reselected after a rebuild.
                if (sourceNetworkItem.IsSelected || destinationNetworkItem.IsSelected)
                {
                    connector.IsSelected = true;
                }

                AllowedComponentEntity sourceComponent = (AllowedComponentEntity)sourceNetworkItem.DataContext;
                AllowedComponentEntity destinationComponent = (AllowedComponentEntity)destinationNetworkItem.DataContext;
                connector.ToolTip = new HeaderedToolTip
                {
                    Header = string.Format("{0} - {1}", sourceComponent.IPAddress, destinationComponent.IPAddress),
                    Content = strContentProtocols
                };
                // Z-index -1 puts connectors below the node hosts, which keep the default Z-index
                // of 0.
                Panel.SetZIndex(connector, -1);

                // These bindings tie the connector to both NetworkItems and their anchor points,
                // so the line follows a dragged node. UpdateShownElements reads Source and
                // Destination back to filter the connector.
                connector.SetBinding(Connector.SourceProperty, new Binding { Source = sourceNetworkItem });
                connector.SetBinding(Connector.DestinationProperty, new Binding { Source = destinationNetworkItem });
                connector.SetBinding(Connector.SourcePointProperty, new Binding { Source = sourceNetworkItem, Path = new PropertyPath(NetworkItem.AnchorPointProperty) });
                connector.SetBinding(Connector.DestinationPointProperty, new Binding { Source = destinationNetworkItem, Path = new PropertyPath(NetworkItem.AnchorPointProperty) });

                m_DragCanvas.Children.Add(connector);
            }
        }
        private void LoadNetwork(List<AllowedComponentEntity> allowedComponents)
        {
            try
            {
                // The key of the node selected before the rebuild is kept so the same component
                // can be reselected afterwards. An empty dictionary yields a null key. A host
                // without a NetworkItem makes the lookup throw, which leaves the key empty. Either
                // way, no node is reselected.
                string oldSelectedId = string.Empty;
                try
                {
                    oldSelectedId = (m_CanvasDictionary.FirstOrDefault(c => (c.Value.Content as NetworkItem).IsSelected)).Key;
                }
                catch{ }
                // A fresh dictionary is needed because every node control is recreated below.
                m_CanvasDictionary = new Dictionary<string, ContentControl>();

                Dictionary<string, NetworkItem> dictionaryNodes = new Dictionary<string, NetworkItem>();

                lock (m_DragCanvas.LockCanvas)
                {
                    // Existing items are disposed before the canvas is cleared. MoveThumb's
                    // selection list is cleared so it holds no removed items.
                    foreach (var child in m_DragCanvas.Children)
                    {
                        var contentControl = child as ContentControl;
                        if (contentControl != null)
                        {
                            var networkItem = contentControl.Content as NetworkItem;
                            if (networkItem != null)
                            {
                                networkItem.Dispose();
                            }                            
                        }
                    }
                    m_DragCanvas.Children.Clear();
                    MoveThumb.ClearSelectedList();
                }

                // Nodes are created in list order, and the first node for a key is the one
                // connectors attach to.
                foreach (AllowedComponentEntity component in allowedComponents)
                {
                    string key = component.IPAddress + "-" + component.MAC;
                    NetworkItem networkItem = CreateNode(component.IPAddress, new Point(component.PointX, component.PointY), component, key);
                    if (oldSelectedId == key)
                    {
                        networkItem.IsSelected = true;
                    }
                    if (!dictionaryNodes.ContainsKey(key))
                    {
                        dictionaryNodes.Add(key, networkItem);
                    }
                }

                // In discovery mode both traffic lists are the same discovery list.
                m_NetworkTraffics = m_DiscoveryNetworkTraffics == null ? Globals.Instance.DALQueries.NetworkTraffics : m_DiscoveryNetworkTraffics; ;
                m_LastNetworkTraffics = m_DiscoveryNetworkTraffics == null ? Globals.Instance.DALQueries.LastNetworkTraffics : m_DiscoveryNetworkTraffics;
                List<string> lstConnectorKey = new List<string>();
                List<ProtocolEntity> protocolsList = new List<ProtocolEntity>();
                // The latest traffic is drawn first, in gray. The reference traffic then adds only
                // pairs not already linked, drawn with m_OfflineBrush, and it is skipped in
                // discovery mode. Passing one lstConnectorKey to both calls is what keeps a pair
                // from getting a second link.
                AddNetworkTrafficConnector(m_LastNetworkTraffics, dictionaryNodes, lstConnectorKey, ref protocolsList, Brushes.Gray);
                if (m_DiscoveryNetworkTraffics == null)
                {
                    AddNetworkTrafficConnector(m_NetworkTraffics, dictionaryNodes, lstConnectorKey, ref protocolsList, m_OfflineBrush);
                }

                // The protocol filter is rebuilt from the protocols on drawn connectors, sorted by
                // name. A protocol already listed keeps its selection, matched by display name. A
                // new one starts selected unless it is ICMP, UPNP or SSDP in any letter case.
                ObservableCollection<EntityWrapper> newProtocolsList = new ObservableCollection<EntityWrapper>();
                foreach (ProtocolEntity newProtocol in protocolsList.OrderBy(c => c.Protocol))
                {
                    EntityWrapper oldProtocol = ProtocolsList.FirstOrDefault(p => p.DisplayName == newProtocol.Protocol);
                    bool isSelected;
                    if (oldProtocol == null)
                    {
                        string strProtocol = newProtocol.Protocol.ToUpper();
                        if (strProtocol == "ICMP" || strProtocol == "UPNP" || strProtocol == "SSDP")
                        {
                            isSelected = false;
                        }
                        else
                        {
                            isSelected = true;
                        }
                        
                    }
                    else
                    {
                        isSelected = oldProtocol.IsSelected;
                    }
                    EntityWrapper entityWrapper = new EntityWrapper
                    {
                        Type = typeof(ProtocolEntity),
                        Value = newProtocol,
                        DisplayName = newProtocol.Protocol,
                        IsSelected = isSelected
                    };
                    entityWrapper.PropertyChanged += (sender, args) =>
                    {
                        OnPropertyChanged("ProtocolsList");
                    };
                    newProtocolsList.Add(entityWrapper);                    
                }

                // The existing collection is cleared and refilled rather than replaced, because
                // ProtocolsSelectionViewModel holds this same instance as its ModelCollection.
                ProtocolsList.Clear();

                foreach (EntityWrapper entityWrapper in newProtocolsList)
                {
                    ProtocolsList.Add(entityWrapper);
                }

                // Filters run last, on the newly created nodes and connectors.
                UpdateShownElements();
            }
            catch (Exception ex)
            {
                // A failure during the rebuild is only logged. The canvas keeps whatever had been
                // built up to that point.
                m_Logger.Error("LoadNetwork Exception:", ex);
            }
        }

        private void AddNetworkTrafficConnector(List<NetworkTrafficEntity> networkTraffics, Dictionary<string, NetworkItem> dictionaryNodes, 
                                                List<string> lstConnectorKey, ref List<ProtocolEntity> protocolsList, Brush notSelectedBrush)
        {
            foreach (NetworkTrafficEntity networkTraffic in networkTraffics)
            {
                // Keys use the same IP-MAC form as the nodes, so a record whose source or
                // destination has no node is skipped.
                string keyA = networkTraffic.SourceIP + "-" + networkTraffic.SourceMAC;
                string keyB = networkTraffic.DestinationIP + "-" + networkTraffic.DestinationMAC;

                if (dictionaryNodes.ContainsKey(keyA) && dictionaryNodes.ContainsKey(keyB))
                {
                    // A pair is drawn once regardless of direction. Traffic from A to B records
                    // AXB, and a later record from B to A builds AXB as key2 and is skipped, along
                    // with its protocols.
                    string key1 = string.Format("{0}X{1}", keyA, keyB);
                    string key2 = string.Format("{1}X{0}", keyA, keyB);
                    if (!lstConnectorKey.Contains(key1) && !lstConnectorKey.Contains(key2))
                    {
                        // Protocol entities are gathered once per ID, to feed the protocol filter
                        // in LoadNetwork.
                        foreach (var item in networkTraffic.ProtocolThroughputs)
                        {
                            if (protocolsList.FirstOrDefault(p => p.ID == item.Key) == null)
                            {
                                ProtocolEntity protocol = Globals.Instance.DALQueries.Protocols.FirstOrDefault(p => p.ID == item.Key);
                                // A protocol ID that is missing from Protocols is not listed.
                                if (protocol != null)
                                    protocolsList.Add(protocol);
                            }
                        }
                        // Only key1 is stored, since key2 is checked on every later record.
                        lstConnectorKey.Add(key1);
                        NetworkItem sourceNetworkItem = dictionaryNodes[keyA];
                        NetworkItem destinationNetworkItem = dictionaryNodes[keyB];
                        AddConnector(sourceNetworkItem, destinationNetworkItem, networkTraffic.ProtocolThroughputs, notSelectedBrush);
                    }
                }
            }
        }

        private void ShowAllElements()
        {
            // Every child is reset to Visible, nodes and connectors alike.
            if (m_DragCanvas != null && m_DragCanvas.Children != null)
            {
                lock (m_DragCanvas.LockCanvas)
                {
                    foreach (UIElement uiElement in m_DragCanvas.Children)
                    {
                        uiElement.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        private bool IsSameComponent(AllowedComponentEntity component1, AllowedComponentEntity component2)
        {
            // True only when both are non-null and both IP and MAC match, the same pair that forms
            // node keys.
            return (component1 != null && component2 != null &&
                component1.IPAddress == component2.IPAddress &&
                component1.MAC == component2.MAC);
        }

        private void UpdateShownElements()
        {
            // Saving on drag completion is enabled only when no discovery components are loaded.
            Globals.Instance.SaveComponentOnDragCompleted = (m_DiscoveryAllowedComponents == null);

            // Everything is made visible first, so the checks below only collapse elements. An
            // element the filters no longer exclude reappears.
            ShowAllElements();
            if (m_DragCanvas != null && m_DragCanvas.Children != null)
            {
                lock (m_DragCanvas.LockCanvas)
                {
                    ////relation
                    foreach (UIElement child in m_DragCanvas.Children)
                    {
                        if (child is Connector)
                        {
                            var connector = child as Connector;
                            if (connector != null)
                            {
                                NetworkItem networkSourceItem = connector.Source;
                                NetworkItem networkDestinationItem = connector.Destination;

                                if (networkSourceItem != null && networkDestinationItem != null)
                                {
                                    AllowedComponentEntity componentSource = networkSourceItem.DataContext as AllowedComponentEntity;
                                    AllowedComponentEntity componentDestination = networkDestinationItem.DataContext as AllowedComponentEntity;

                                    bool isVisible = true;
                                    // When the reference profile is off, connectors from the
                                    // reference traffic are hidden. The visible connector carries
                                    // m_OfflineBrush as its not-selected brush, and the clickable
                                    // one carries it in Tag, so both are caught.
                                    if (!m_IsShowRefProfileEnabled && (connector.NotSelectedBrush == m_OfflineBrush || connector.Tag == m_OfflineBrush))
                                    {
                                        isVisible = false;
                                    }
                                    else if (componentSource != null && componentDestination != null)
                                    {
                                        // A connector is hidden when either endpoint's type or
                                        // vendor is unselected. If either endpoint lacks an
                                        // AllowedComponentEntity context, these checks are skipped
                                        // and the connector stays visible.
                                        foreach (EntityWrapper entityWrapper in ElementTypesList)
                                        {
                                            if (!entityWrapper.IsSelected)
                                            {
                                                ComponentTypeEntity componentType = entityWrapper.Value as ComponentTypeEntity;
                                                if (componentType.ID == componentSource.ComponentType ||
                                                    componentType.ID == componentDestination.ComponentType)
                                                {
                                                    isVisible = false;
                                                    break;
                                                }
                                            }
                                        }
                                        if (isVisible)
                                        {
                                            foreach (EntityWrapper entityWrapper in VendorsList)
                                            {
                                                if (!entityWrapper.IsSelected)
                                                {
                                                    VendorTypeEntity vendorType = entityWrapper.Value as VendorTypeEntity;
                                                    if (vendorType.ID == componentSource.Vendor ||
                                                        vendorType.ID == componentDestination.Vendor)
                                                    {
                                                        isVisible = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (isVisible)
                                        {
                                            // The connector then needs at least one selected
                                            // protocol among its IDs. A connector with no protocol
                                            // IDs stays hidden.
                                            isVisible = false;
                                            foreach (int protocolId in connector.Protocol)
                                            {
                                                if (ProtocolsList.FirstOrDefault(p => p.IsSelected && ((ProtocolEntity)p.Value).ID == protocolId) != null)
                                                {
                                                    isVisible = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (!isVisible)
                                    {
                                        child.Visibility = Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                    }

                    //node
                    foreach (UIElement child in m_DragCanvas.Children)
                    {
                        // Nodes use only the type and vendor filters. The protocol filter and the
                        // reference profile flag never hide a node, so a node can stay visible
                        // with all its links hidden.
                        if (child is ContentControl)
                        {
                            var contentControl = child as ContentControl;
                            NetworkItem networkItem = contentControl.Content as NetworkItem;
                            if (networkItem != null && networkItem.DataContext != null)
                            {
                                AllowedComponentEntity currentComponent = (AllowedComponentEntity)networkItem.DataContext;
                                if (currentComponent != null)
                                {
                                    bool isVisible = true;
                                    if (currentComponent != null)
                                    {
                                        foreach (EntityWrapper entityWrapper in ElementTypesList)
                                        {
                                            if (!entityWrapper.IsSelected)
                                            {
                                                ComponentTypeEntity componentType = entityWrapper.Value as ComponentTypeEntity;
                                                if (componentType.ID == currentComponent.ComponentType)
                                                {
                                                    isVisible = false;
                                                    break;
                                                }
                                            }
                                        }
                                        foreach (EntityWrapper entityWrapper in VendorsList)
                                        {
                                            if (!entityWrapper.IsSelected)
                                            {
                                                VendorTypeEntity vendorType = entityWrapper.Value as VendorTypeEntity;
                                                if (vendorType.ID == currentComponent.Vendor)
                                                {
                                                    isVisible = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (!isVisible)
                                    {
                                        child.Visibility = Visibility.Collapsed;
                                    }
                                }
                            }                            
                        }
                    }
                }
            }
        }

        private void UpdateComponentDataBaseChanged()
        {
            try
            {
                // Clearing the flag before reading the data means a change that lands during this
                // run sets it again for the next tick.
                m_NeedToUpdateMap = false;
                // The source is the discovery list once UpdateDiscoveryElements has run, and the
                // database query list otherwise.
                List<AllowedComponentEntity> allowedComponents = m_DiscoveryAllowedComponents == null ? Globals.Instance.DALQueries.AllowedComponents : m_DiscoveryAllowedComponents;
                ComponentCollection = new ObservableCollection<AllowedComponentEntity>(allowedComponents
                                                                                        .OrderBy(a => a.IPAddress, new Globals.IPComparer()));
                // An existing selection is kept even though ComponentCollection is a new
                // collection. Only a null selection is replaced by the first component.
                if (SelectedComponent == null)
                {
                    SelectedComponent = ComponentCollection.FirstOrDefault();
                }

                var tmpNetworkTraffics = m_DiscoveryNetworkTraffics == null ? Globals.Instance.DALQueries.NetworkTraffics : m_DiscoveryNetworkTraffics;
                var tmpLastNetworkTraffics = m_DiscoveryNetworkTraffics == null ? Globals.Instance.DALQueries.LastNetworkTraffics : m_DiscoveryNetworkTraffics;
                // A rebuild is needed when either traffic list is a different instance from the
                // one last drawn, when a component has no node, or when a node's key belongs to no
                // component. Adding one component and removing one both force LoadNetwork.
                bool needToreload = m_NetworkTraffics != tmpNetworkTraffics || m_LastNetworkTraffics != tmpLastNetworkTraffics;

                if (!needToreload)
                {
                    foreach (AllowedComponentEntity currentComponent in allowedComponents)
                    {
                        string key = currentComponent.IPAddress + "-" + currentComponent.MAC;
                        if (!m_CanvasDictionary.ContainsKey(key))
                        {
                            needToreload = true;
                            break;
                        }
                    }
                }
                if (!needToreload)
                {
                    foreach (KeyValuePair<string, ContentControl> entry in m_CanvasDictionary)
                    {
                        bool isContain = false;
                        foreach (AllowedComponentEntity currentComponent in allowedComponents)
                        {
                            if (entry.Key == currentComponent.IPAddress + "-" + currentComponent.MAC)
                            {
                                isContain = true;
                                break;
                            }
                        }
                        if (!isContain)
                        {
                            needToreload = true;
                            break;
                        }
                    }
                }
                
                // Canvas work is queued on the UI dispatcher, because the timer calls this from a
                // thread-pool thread. Waiting on the operation means this call returns only after
                // the queued work has finished.
                var dispatcherOperation = Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new ThreadStart(() =>
                    {
                        try
                        {
                            if (needToreload)
                            {
                                LoadNetwork(allowedComponents);
                            }
                            else
                            {
                                // Without a rebuild every component already has a node, so the
                                // dictionary lookup finds it. Only nodes whose DataContext is a
                                // different object are updated. Their context and tooltip change,
                                // while position and connectors stay as drawn.
                                foreach (AllowedComponentEntity currentComponent in allowedComponents)
                                {
                                    string key = currentComponent.IPAddress + "-" + currentComponent.MAC;
                                    ContentControl contentControl = m_CanvasDictionary[key];
                                    NetworkItem networkItem = contentControl.Content as NetworkItem;
                                    if (networkItem != null && networkItem.DataContext != null)
                                    {
                                        AllowedComponentEntity oldComponent = (AllowedComponentEntity)networkItem.DataContext;
                                        if (oldComponent != null && oldComponent != currentComponent)
                                        {
                                            networkItem.DataContext = currentComponent;
                                            AddToolTipToContentControl(contentControl, currentComponent);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            m_Logger.Error("UpdateComponentDataBaseChanged Exception:", ex);
                        }
                    }));
                if (dispatcherOperation.Status == DispatcherOperationStatus.Pending ||
                    dispatcherOperation.Status == DispatcherOperationStatus.Executing)
                {
                    dispatcherOperation.Wait();
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("UpdateComponentDataBaseChanged Exception:", ex);
            }
        }
        private void OnDataBaseChanged(EntityTypes tableID)
        {
            try
            {
                // Only the component table and the two traffic tables matter, and only while the
                // view is shown. The event just sets a flag, so the refresh happens on a later
                // timer tick and not on the event's thread.
                if (IsViewModelShown)
                {                    
                    switch (tableID)
                    {
                        case EntityTypes.AllowedComponent:
                        case EntityTypes.NetworkTraffic:
                        case EntityTypes.LastNetworkTraffic:
                            {
                                m_NeedToUpdateMap = true;
                            }
                            break;
                    }                    
                }
            }
            catch (Exception ex)
            {
                m_Logger.Error("OnDataBaseChanged Exception:", ex);
            }
        }
        private void TimerCallback(object state)
        {
            // System.Threading.Timer can run callbacks at the same time when one outlasts the
            // period, so the lock makes an overlapping tick wait for the running refresh.
            lock (m_MapLock)
            {
                // A refresh runs only when a change was flagged and no item's context menu is
                // open. Otherwise the flag stays set, and the refresh waits for a later tick.
                if (m_NeedToUpdateMap && !Globals.IsContexMenuInShowQueryOpen)
                {
                    UpdateComponentDataBaseChanged();
                }
            }
        }
        public void UpdateDiscoveryElements(List<Entity> components, List<Entity> networkTraffics)
        {
            // From here on, caller-supplied components and traffic replace the database lists, and
            // the discovery command is hidden.
            DiscoveryCommandVisibility = Visibility.Collapsed;

            m_DiscoveryAllowedComponents = new List<AllowedComponentEntity>();
            foreach (Entity entity in components)
            {
                // Each entity is cast to its concrete type, so an entity of another type throws
                // InvalidCastException.
                m_DiscoveryAllowedComponents.Add((AllowedComponentEntity)entity);
            }

            m_DiscoveryNetworkTraffics = new List<NetworkTrafficEntity>();
            foreach (Entity entity in networkTraffics)
            {
                m_DiscoveryNetworkTraffics.Add((NetworkTrafficEntity)entity);
            }

            // The refresh runs at once rather than on a timer tick. Because the traffic list is a
            // new instance, it always triggers a full LoadNetwork.
            UpdateComponentDataBaseChanged();
        }

    }
}
