using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MilestoneVanguardPlugin.Client;
using MilestoneVanguardPlugin.Background;
using MilestoneVanguardPlugin.Admin;
using MilestoneVanguardPlugin.Properties;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using Renrelor.Core.Client;
using Renrelor.DAL.Client;

namespace MilestoneVanguardPlugin
{
    /// <summary>
    /// Plugin Definition hold all main class instances, major GUID's for the plugin.
    /// Make sure to populate all public overrides.
    /// </summary>
    public class MilestoneVanguardPluginDefinition : PluginDefinition
    {
        #region Private members

        // The following UserControl is presented when the corresponding item is selected in the tree
        // You can return the same usercontrol instance for all nodes, or create a new instance per call...
        private UserControl _treeNodeInofUserControl;

        // This will create the tree node image from the bitmap resource "VanguardItem" included in the project
        private static Image _treeNodeImage = Resources.VanguardItem;
        /// <summary>
        /// The top tree node uses the large server image, while the item nodes use the smaller item
        /// image.
        /// </summary>
        private static Image _topTreeNodeImage = Resources.VanguardServerLarge;

        #endregion

        #region Plugin type local GUID definitions

        // All GUIDs defined here are local to the plugin, and have no meaning outside this plugin.
        // They can be any value, but it is recommended that they are randomly generated once.

        // A unique Guid is needed for each PluginDefinition implementation.
        // This ID will uniquely identify this plugin and four major parts (a Kind, a SidePanel, a ViewItemPlugin and a SettingsPanelPlugin since they are all required in this plugin).
        // Make sure to give it a different name than other plugins, to avoid accidental changes.
        internal static Guid MilestoneVanguardPluginPluginId = new Guid("4ff902b9-ff61-4759-85e7-3063b8998cba");
        /// <summary>
        /// The Kind GUID links the ItemNode registered in Init to its item manager. Changing it
        /// orphans any items that were already configured.
        /// </summary>
        internal static Guid MilestoneVanguardPluginKind = new Guid("55e53190-fa9e-49e6-a364-989dc64cb875");
        internal static Guid MilestoneVanguardPluginSidePanel = new Guid("d1cdc2fb-d6a6-4f0e-a6d0-4a60cae7b830");
        internal static Guid MilestoneVanguardPluginViewItemPlugin = new Guid("5bb6bef8-c55d-48ab-9657-675a78677252");
        internal static Guid MilestoneVanguardPluginSettingsPanel = new Guid("53d760e1-2987-4925-9a47-1f0fa31337e0");
        internal static Guid MilestoneVanguardPluginBackgroundPlugin = new Guid("c2a4f2b7-aef2-467e-9b64-d0aa2e4dee08");
        internal static Guid MilestoneVanguardPluginWorkSpacePluginId = new Guid("8a462318-d9c4-4404-90be-4ba532fa119a");
        internal static Guid MilestoneVanguardPluginWorkSpaceViewItemPluginId = new Guid("ac74fed6-6f46-44cb-9c62-570953d10c28");
        internal static Guid MilestoneVanguardPluginTabPluginId = new Guid("6e0d73c3-c9e2-47c7-999a-11f8c36727b5");
        internal static Guid MilestoneVanguardPluginViewLayoutId = new Guid("4912aa15-5116-46b3-ab2b-fd08ab179ad0");
        internal static Guid MilestoneVanguardPluginWorkSpaceToolbarPluginId = new Guid("BA979D3F-999D-477D-84D2-71B0C6B5F2C8");
        internal static Guid MilestoneVanguardPluginViewItemToolbarPluginId = new Guid("11BC65CE-A40E-4284-B03F-80AF2122AC43");
        internal static Guid MilestoneVanguardPluginToolsOptionDialogPluginId = new Guid("3D32F830-83F3-42B2-BDF0-2B7A70F47BFA");

        #endregion RenrelorPlugin type local GUID definitions

        #region Standard Plugin member overrides

        /// <summary>
        /// Gets the image used for the item tree nodes.
        /// </summary>
        internal static Image TreeNodeImage
        {
            get { return _treeNodeImage; }
        }

        /// <summary>
        /// Gets the unique id for this plugin definition.
        /// Any plugin part id pairs created in the other overridden methods also have to be unique, but within this id space.
        /// </summary>
        /// <value>The id.</value>
        public override Guid Id
        {
            get { return MilestoneVanguardPluginPluginId; }
        }

        /// <summary>
        /// Gets the id of the shared node that contains the nodes, the plugin wishes to take part in sharing.
        /// If the node should not be shared, simply return Guid.Empty. Note that the one returned by the id is the 
        /// shared node for the tree where both parts occur. If the shared parts occur in different trees; that is, one has 
        /// an item node whereas the other is a part of the side panel, the sharing will not work.
        /// </summary>
        /// <value>The shared node id.</value>
        public override Guid SharedNodeId
        {
            // Guid.Empty opts this plugin out of node sharing.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Gets the name of this plugin.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return "Vanguard"; }
        }

        /// <summary>
        /// Gets the manufacturer of this plugin.
        /// </summary>
        /// <value>The manufacturer.</value>
        public override string Manufacturer
        {
            get { return "Branevel LTD."; }
        }

        /// <summary>
        /// Gets the version of this plugin.
        /// </summary>
        /// <value>The version.</value>
        public override string VersionString
        {
            get { return "1.1.2.287"; }
        }

        /// <summary>
        /// Gets an image that represents this PluginDefinition. Only used in the administration tree.
        /// Note that if plugins have declared nodes, these will be represented with their own icons.
        /// </summary>
        /// <value>The icon.</value>
        public override Image Icon
        {
            get { return _topTreeNodeImage; }
        }

        private List<ItemNode> _itemNodes = new List<ItemNode>();
        /// <summary>
        /// Gets the types of nodes is being shown as part of the MilestoneVanguardPlugin plugin tree, if that option has been selected.
        /// </summary>
        /// <value>The item nodes.</value>
        public override List<ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        private List<TabPlugin> _tabPlugins = new List<TabPlugin>();
        /// <summary>
        /// Gets the tab plugins.
        /// </summary>
        public override ICollection<TabPlugin> TabPlugins
        {
            get { return _tabPlugins; }
        }

        private List<ToolsOptionsDialogPlugin> _toolsOptionsDialogPlugins = new List<ToolsOptionsDialogPlugin>();
        /// <summary>
        /// Gets the ToolsOptionsDialog plugins being made available by this PluginDefinition.
        /// </summary>
        /// <value>The ToolsOptionsDialog plugin.</value>
        public override List<ToolsOptionsDialogPlugin> ToolsOptionsDialogPlugins
        {
            get { return _toolsOptionsDialogPlugins; }
        }

        /// <summary>
        /// Gets the user control to be shown in the lower part of the administration application when
        /// the user selects the whole MilestoneVanguardPlugin plugin tree. If not provided, the default help page will be included.
        /// </summary>
        /// <returns></returns>
        public override UserControl GenerateUserControl()
        {
            // A new help page is created on every call, and the field keeps only the latest one.
            _treeNodeInofUserControl = new HelpPage();
            return _treeNodeInofUserControl;
        }

        /// <summary>
        /// Gets a value indicating whether the plugin's user control should entirely fill the editor area of the administration application.
        /// </summary>
        /// <value><c>true</c> if the user control should fill the entire panel; otherwise, <c>false</c>.</value>
        public override bool UserControlFillEntirePanel
        {
            get { return false; }
        }

        private List<ViewItemPlugin> _viewItemPlugins = new List<ViewItemPlugin>();
        /// <summary>
        /// Gets a list of view item plugins being a part of this plugin definition.
        /// </summary>
        /// <value>All view item plugins this definition has.</value>
        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get { return _viewItemPlugins; }
        }

        private System.Collections.ObjectModel.Collection<SettingsPanelPlugin> _settingsPanelPlugins = new System.Collections.ObjectModel.Collection<SettingsPanelPlugin>();
        /// <summary>
        /// Gets a collection of setting panel plugins being a part of this plugin definition.
        /// </summary>
        /// <value>All settings panel plugins this definition has.</value>
        public override System.Collections.ObjectModel.Collection<SettingsPanelPlugin> SettingsPanelPlugins
        {
            get { return _settingsPanelPlugins; }
        }

        private List<SidePanelPlugin> _sidePanelPlugins = new List<SidePanelPlugin>();
        /// <summary>
        /// Gets a list of side panel plugins being a part of this plugin definition.
        /// </summary>
        /// <value>All side panel plugins this definition has.</value>
        public override List<SidePanelPlugin> SidePanelPlugins
        {
            get { return _sidePanelPlugins; }
        }

        private List<WorkSpacePlugin> _workSpacePlugins = new List<WorkSpacePlugin>();
        /// <summary>
        /// Gets the workspace plugins.
        /// </summary>
        public override List<WorkSpacePlugin> WorkSpacePlugins
        {
            get { return _workSpacePlugins; }
        }

        private List<ViewItemToolbarPlugin> _viewItemToolbarPlugins = new List<ViewItemToolbarPlugin>();
        /// <summary>
        /// Gets the view item toolbar plugins.
        /// </summary>
        public override List<ViewItemToolbarPlugin> ViewItemToolbarPlugins
        {
            get { return _viewItemToolbarPlugins; }
        }

        private List<WorkSpaceToolbarPlugin> _workSpaceToolbarPlugins = new List<WorkSpaceToolbarPlugin>();
        /// <summary>
        /// Gets the workspace toolbar plugins.
        /// </summary>
        public override List<WorkSpaceToolbarPlugin> WorkSpaceToolbarPlugins
        {
            get { return _workSpaceToolbarPlugins; }
        }

        private List<ViewLayout> _viewLayouts = new List<ViewLayout>() { new MilestoneVanguardPluginViewLayout() };
        /// <summary>
        /// Gets the view layouts.
        /// </summary>
        public override List<ViewLayout> ViewLayouts
        {
            get { return _viewLayouts; }
        }

        private List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin>();
        /// <summary>
        /// Gets the background plugins being a part of this plugin definition.
        /// </summary>
        /// <value>The background plugins.</value>
        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get { return _backgroundPlugins; }
        }

        /// <summary>
        /// Defined Message structure send between plugins.  All plugins must have unique message Ids
        /// </summary>
        private List<string> _messageIdStrings = new List<string>();
        /// <summary>
        /// Gets the message ids.
        /// </summary>
        /// <returns></returns>
        public override List<string> PluginDefinedMessageIds
        {
            get
            {
                return _messageIdStrings;
            }
        }

        private List<SecurityAction> _securityActions = new List<SecurityAction>();
        /// <summary>
        /// The setter discards the assigned value, so this list only changes through the backing
        /// field.
        /// </summary>
        public override List<SecurityAction> SecurityActions
        {
            get
            {
                return this._securityActions;
            }
            set
            {
            }
        }

        /// <summary>
        /// Initializes the plugin and internal state.
        /// </summary>
        /// <remarks><para>Remarks</para></remarks>
        public override void Init()
        {
            // ItemsAllowed.One limits the administration tree to a single Vanguard item under the
            // hardware category.
            _itemNodes.Add(new ItemNode(MilestoneVanguardPluginKind, Guid.Empty, "Vanguard", _treeNodeImage, "Vanguard Plugins", _treeNodeImage, Category.Hardware, true, ItemsAllowed.One, new MilestoneVanguardPluginItemManager(MilestoneVanguardPluginKind), null));
            // The workspace and its view item are registered only in the Smart Client. Other
            // environments such as the Management Client get only the item node and the background
            // plugin.
            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient) //Client
            {
                _workSpacePlugins.Add(new MilestoneVanguardPluginWorkSpacePlugin());
                _viewItemPlugins.Add(new MilestoneVanguardPluginWorkSpaceViewItemPlugin());
            }
            
            // Add background plugin
            _backgroundPlugins.Add(new MilestoneVanguardPluginBackgroundPlugin());
        }

        public override void Close()
        {
            // Clearing the lists lets a later Init start from empty collections instead of adding
            // duplicates.
            _itemNodes.Clear();
            _sidePanelPlugins.Clear();
            _viewItemPlugins.Clear();
            _settingsPanelPlugins.Clear();
            _backgroundPlugins.Clear();
            _workSpacePlugins.Clear();
            _tabPlugins.Clear();
            _viewItemToolbarPlugins.Clear();
            _workSpaceToolbarPlugins.Clear();
            _toolsOptionsDialogPlugins.Clear();

            //Dispose renrelor singletons
            CoreManager.GetInstance().Dispose();
            // These shared backend singletons are disposed only here, once the plugin has closed.
            DALManager.GetInstance().Dispose();
        }

        #endregion
    }
}
