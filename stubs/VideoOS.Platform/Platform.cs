// Stand-in for the SDK (VideoOS.Platform) of the video-management client program that loads the
// plug-in, which can't be had here. It holds only what the plug-in overrides or calls, written from
// the plug-in's own code; the program that hosts the plug-in is not rebuilt.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;

namespace VideoOS.Platform
{
    /// <summary>
    /// What a plug-in offers the host program: its parts, registered by Init.
    /// </summary>
    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public virtual Guid SharedNodeId { get { return Guid.Empty; } }
        public abstract string Name { get; }
        public virtual string Manufacturer { get { return string.Empty; } }
        public virtual string VersionString { get { return string.Empty; } }
        public virtual Image Icon { get { return null; } }
        public virtual List<ItemNode> ItemNodes { get { return new List<ItemNode>(); } }
        public virtual ICollection<TabPlugin> TabPlugins { get { return new List<TabPlugin>(); } }
        public virtual List<ToolsOptionsDialogPlugin> ToolsOptionsDialogPlugins { get { return new List<ToolsOptionsDialogPlugin>(); } }
        public virtual System.Windows.Forms.UserControl GenerateUserControl() { return null; }
        public virtual bool UserControlFillEntirePanel { get { return false; } }
        public virtual List<ViewItemPlugin> ViewItemPlugins { get { return new List<ViewItemPlugin>(); } }
        public virtual Collection<SettingsPanelPlugin> SettingsPanelPlugins { get { return new Collection<SettingsPanelPlugin>(); } }
        public virtual List<SidePanelPlugin> SidePanelPlugins { get { return new List<SidePanelPlugin>(); } }
        public virtual List<WorkSpacePlugin> WorkSpacePlugins { get { return new List<WorkSpacePlugin>(); } }
        public virtual List<ViewItemToolbarPlugin> ViewItemToolbarPlugins { get { return new List<ViewItemToolbarPlugin>(); } }
        public virtual List<WorkSpaceToolbarPlugin> WorkSpaceToolbarPlugins { get { return new List<WorkSpaceToolbarPlugin>(); } }
        public virtual List<ViewLayout> ViewLayouts { get { return new List<ViewLayout>(); } }
        public virtual List<BackgroundPlugin> BackgroundPlugins { get { return new List<BackgroundPlugin>(); } }
        public virtual List<string> PluginDefinedMessageIds { get { return new List<string>(); } }
        public virtual List<SecurityAction> SecurityActions { get; set; }
        public abstract void Init();
        public abstract void Close();
    }

    public enum EnvironmentType
    {
        SmartClient,
        Administration,
        Service
    }

    /// <summary>
    /// Where the plug-in runs; the host program sets it before it loads the plug-in.
    /// </summary>
    public class EnvironmentManager
    {
        private static readonly EnvironmentManager m_Instance = new EnvironmentManager();

        public static EnvironmentManager Instance
        {
            get { return m_Instance; }
        }

        public EnvironmentType EnvironmentType { get; set; }
    }

    public enum Category
    {
        Hardware
    }

    public enum ItemsAllowed
    {
        One
    }

    /// <summary>
    /// A kind of item shown in the administration tree, with the manager of its items.
    /// </summary>
    public class ItemNode
    {
        public ItemNode(Guid kind, Guid parentKind, string name, Image image, string namePlural, Image imagePlural,
                        Category category, bool includeInExport, ItemsAllowed itemsAllowed, ItemManager itemManager, List<ItemNode> children)
        {
            Name = name;
            ItemsAllowed = itemsAllowed;
            ItemManager = itemManager;
        }

        public string Name { get; private set; }
        public ItemsAllowed ItemsAllowed { get; private set; }
        public ItemManager ItemManager { get; private set; }
    }

    public class SecurityAction
    {
    }

    public class FQID
    {
        public FQID(Guid kind, Guid objectId)
        {
            Kind = kind;
            ObjectId = objectId;
        }

        public Guid Kind { get; private set; }
        public Guid ObjectId { get; private set; }
    }

    /// <summary>
    /// A configured item and its settings.
    /// </summary>
    public class Item
    {
        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
            Properties = new Dictionary<string, string>();
        }

        public FQID FQID { get; private set; }
        public string Name { get; set; }
        public Dictionary<string, string> Properties { get; private set; }
    }

    /// <summary>
    /// The host program's store of configured items.
    /// </summary>
    public class Configuration
    {
        private static readonly Configuration m_Instance = new Configuration();
        private readonly List<Item> m_Items = new List<Item>();

        public static Configuration Instance
        {
            get { return m_Instance; }
        }

        public List<Item> GetItems(Guid kind)
        {
            lock (m_Items)
                return m_Items.Where(i => i.FQID.Kind == kind).ToList();
        }

        public void SaveItem(Item item)
        {
            lock (m_Items)
            {
                m_Items.RemoveAll(i => i.FQID.ObjectId == item.FQID.ObjectId);
                m_Items.Add(item);
            }
        }
    }

    /// <summary>
    /// Creates the items of one kind and gives the administration program the control that edits
    /// one of them.
    /// </summary>
    public abstract class ItemManager
    {
        public abstract Item CreateItem(string name);
        public abstract System.Windows.Forms.UserControl GenerateDetailUserControl();
        public abstract void FillUserControl(Item item);
        public abstract bool ValidateAndSaveUserControl();
    }
}

namespace VideoOS.Platform.Admin
{
    /// <summary>
    /// The base of the controls that edit an item in the administration program.
    /// </summary>
    public class DetailUserControl : System.Windows.Forms.UserControl
    {
    }
}

namespace VideoOS.Platform.Background
{
    /// <summary>
    /// A part that runs in the background of the host program, from Init to Close.
    /// </summary>
    public abstract class BackgroundPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
    }
}
