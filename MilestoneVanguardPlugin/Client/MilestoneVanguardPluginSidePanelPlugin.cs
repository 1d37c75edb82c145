using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VideoOS.Platform.Client;
using VideoOS.Platform;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// SidePanel plugin for the MilestoneVanguardPlugin plugin.
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public class MilestoneVanguardPluginSidePanelPlugin : SidePanelPlugin
    {
        /// <summary>
        /// Initializes this panel plugin, so that it is ready for use.
        /// This happens only one time, so perform anything here that is required to make your plugin instance ready for generating UserControls and Window elements.
        /// </summary>
        /// <returns></returns>
        public override void Init()
        {
        }

        /// <summary>
        /// Close the side panel group. Should free up resources used.
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        /// Get the plugin's UserControl. Implement your logic here to provide the side panel.
        /// </summary>
        /// <returns></returns>
        public override SidePanelWpfUserControl GenerateWpfUserControl()
        {
            return new MilestoneVanguardPluginSidePanelWpfUserControl();
        }

        /// <summary>
        /// Unique Id for this side panel plugin part within this plugin definition.
        /// (SidePanelPlugins collection)
        /// Suggestion: Use a new GUID when creating new plugin.
        /// </summary>
        /// <value>The unique id.</value>
        public override Guid Id
        {
            get { return MilestoneVanguardPluginDefinition.MilestoneVanguardPluginSidePanel; }
        }


        /// <summary>
        /// Get the name of the sidepanel (used in dropdownlist)
        /// Suggestion: Make a localizable string
        /// </summary>
        /// <value>The sidepanel plugin name.</value>
        public override string Name
        {
            get { return "MilestoneVanguardPlugin Side panel"; }
        }

        /// <summary>
        /// Gets the workspace places where this plugin is allowed to be placed.
        /// </summary>
        /// <value>The place definitions.</value>
        public override List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions
        {
            get
            {
                List<SidePanelPlaceDefinition> placedefs = new List<SidePanelPlaceDefinition>();

                // Place the side panel in the default Live workspace
                SidePanelPlaceDefinition spd = new SidePanelPlaceDefinition();
                // The panel appears only in the built-in Live workspace, and only in its Normal
                // state.
                spd.WorkSpaceId = ClientControl.LiveBuildInWorkSpaceId;
                spd.WorkSpaceStates = new List<WorkSpaceState>() { WorkSpaceState.Normal };
                placedefs.Add(spd);

                return placedefs;
            }
        }
    }
}
