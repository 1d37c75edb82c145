/*
 * Registers the Vanguard view item with the client: a fixed id taken from the plug-in definition,
 * the display name "Vanguard", and a new MilestoneVanguardPluginViewItemManager on each
 * GenerateViewItemManager call.
 */
using System;
using VideoOS.Platform.Client;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// The view item of the Vanguard workspace.
    /// </summary>
    public class MilestoneVanguardPluginWorkSpaceViewItemPlugin : ViewItemPlugin
    {
        public override Guid Id
        {
            get { return MilestoneVanguardPluginDefinition.MilestoneVanguardPluginWorkSpaceViewItemPluginId; }
        }

        public override string Name
        {
            get { return "Vanguard"; }
        }

        public override ViewItemManager GenerateViewItemManager()
        {
            return new MilestoneVanguardPluginViewItemManager();
        }
    }
}
