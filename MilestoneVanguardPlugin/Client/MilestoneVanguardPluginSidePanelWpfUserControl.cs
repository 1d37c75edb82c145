using System.Windows.Controls;
using VideoOS.Platform.Client;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// The Vanguard side panel of the Live workspace.
    /// </summary>
    public class MilestoneVanguardPluginSidePanelWpfUserControl : SidePanelWpfUserControl
    {
        public MilestoneVanguardPluginSidePanelWpfUserControl()
        {
            Content = new TextBlock { Text = "Vanguard" };
        }
    }
}
