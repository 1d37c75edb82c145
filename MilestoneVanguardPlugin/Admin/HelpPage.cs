using System.Windows.Forms;

namespace MilestoneVanguardPlugin.Admin
{
    /// <summary>
    /// Shown in the administration program when the whole Vanguard tree is selected.
    /// </summary>
    public class HelpPage : UserControl
    {
        public HelpPage()
        {
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = "Vanguard shows the network-security monitoring of a Vanguard server in the Smart Client.\r\n\r\n" +
                       "Add the Vanguard item below and enter the server's address and the user name and password " +
                       "to log in with. The Vanguard workspace of the Smart Client then shows that server."
            });
        }
    }
}
