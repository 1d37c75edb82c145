using System;
using VideoOS.Platform.Client;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// The Vanguard workspace of the Smart Client: its one view item shows the home page.
    /// </summary>
    public class MilestoneVanguardPluginWorkSpacePlugin : WorkSpacePlugin
    {
        public override Guid Id
        {
            get { return MilestoneVanguardPluginDefinition.MilestoneVanguardPluginWorkSpacePluginId; }
        }

        public override string Name
        {
            get { return "Vanguard"; }
        }

        public override void Init()
        {
            ViewLayout = new MilestoneVanguardPluginViewLayout();
            ViewItemPlugins.Add(new MilestoneVanguardPluginWorkSpaceViewItemPlugin());
        }

        public override void Close()
        {
            ViewItemPlugins.Clear();
        }
    }
}
