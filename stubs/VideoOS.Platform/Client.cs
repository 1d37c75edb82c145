// Stand-in for the client part of the video-management SDK (VideoOS.Platform.Client): only what
// the plug-in overrides or calls, written from the plug-in's own code.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoOS.Platform.Client
{
    public abstract class TabPlugin
    {
    }

    public abstract class ViewItemToolbarPlugin
    {
    }

    public abstract class WorkSpaceToolbarPlugin
    {
    }

    public abstract class ToolsOptionsDialogPlugin
    {
    }

    public enum WorkSpaceState
    {
        Normal
    }

    public static class ClientControl
    {
        /// <summary>
        /// The client program's own Live workspace.
        /// </summary>
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("0a8c9a38-3e8b-4d6f-9a1e-2f5c7d3b4e61");
    }

    /// <summary>
    /// How a view is split: one rectangle per view item, on a 1000 x 1000 grid.
    /// </summary>
    public abstract class ViewLayout
    {
        public abstract Guid Id { get; }
        public abstract string DisplayName { get; }
        public abstract Rectangle[] Rectangles { get; }
    }

    /// <summary>
    /// A kind of view item; the host asks it for a manager per view item it shows.
    /// </summary>
    public abstract class ViewItemPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract ViewItemManager GenerateViewItemManager();
    }

    /// <summary>
    /// One view item: the control it shows and the control that sets its properties.
    /// </summary>
    public abstract class ViewItemManager
    {
        public abstract ViewItemWpfUserControl GenerateViewItemWpfUserControl();
        public abstract PropertiesWpfUserControl GeneratePropertiesWpfUserControl();
    }

    public class ViewItemWpfUserControl : System.Windows.Controls.UserControl
    {
        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }
    }

    public class PropertiesWpfUserControl : System.Windows.Controls.UserControl
    {
        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }
    }

    /// <summary>
    /// A workspace of the client program: a layout and the view items placed in it.
    /// </summary>
    public abstract class WorkSpacePlugin
    {
        private readonly List<ViewItemPlugin> m_ViewItemPlugins = new List<ViewItemPlugin>();

        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public ViewLayout ViewLayout { get; protected set; }

        public List<ViewItemPlugin> ViewItemPlugins
        {
            get { return m_ViewItemPlugins; }
        }
    }

    public class SidePanelWpfUserControl : System.Windows.Controls.UserControl
    {
        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }
    }

    public class SidePanelPlaceDefinition
    {
        public Guid WorkSpaceId { get; set; }
        public List<WorkSpaceState> WorkSpaceStates { get; set; }
    }

    public abstract class SidePanelPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract SidePanelWpfUserControl GenerateWpfUserControl();
    }

    /// <summary>
    /// Settings of the whole plug-in, kept by the host program between sessions.
    /// </summary>
    public abstract class SettingsPanelPlugin
    {
        private static readonly Dictionary<string, string> m_Saved = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_Properties = new Dictionary<string, string>();

        public abstract Guid Id { get; }
        public abstract string Title { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract System.Windows.Controls.UserControl GenerateUserControl();
        public abstract void CloseUserControl();
        public abstract bool TrySaveChanges(out string errorMessage);

        public string GetProperty(string key)
        {
            string value;
            return m_Properties.TryGetValue(key, out value) ? value : null;
        }

        public void SetProperty(string key, string value)
        {
            m_Properties[key] = value;
        }

        /// <param name="userSettings">Whether the settings are the current user's rather than everyone's.</param>
        public void LoadProperties(bool userSettings)
        {
            lock (m_Saved)
                foreach (var saved in m_Saved)
                    if (saved.Key.StartsWith(Prefix(userSettings)))
                        m_Properties[saved.Key.Substring(Prefix(userSettings).Length)] = saved.Value;
        }

        public void SaveProperties(bool userSettings)
        {
            lock (m_Saved)
                foreach (var property in m_Properties)
                    m_Saved[Prefix(userSettings) + property.Key] = property.Value;
        }

        private string Prefix(bool userSettings)
        {
            return Id + (userSettings ? "/user/" : "/all/");
        }
    }
}
