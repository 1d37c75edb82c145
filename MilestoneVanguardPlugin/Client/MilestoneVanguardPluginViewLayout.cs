using System;
using System.Drawing;
using VideoOS.Platform.Client;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// The layout of the Vanguard workspace: one view item that fills it.
    /// </summary>
    public class MilestoneVanguardPluginViewLayout : ViewLayout
    {
        public override Guid Id
        {
            get { return MilestoneVanguardPluginDefinition.MilestoneVanguardPluginViewLayoutId; }
        }

        public override string DisplayName
        {
            get { return "Vanguard"; }
        }

        public override Rectangle[] Rectangles
        {
            get { return new[] { new Rectangle(0, 0, 1000, 1000) }; }
        }
    }
}
