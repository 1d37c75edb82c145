using System.Windows.Forms;
using VideoOS.Platform.Admin;

namespace MilestoneVanguardPlugin.Admin
{
    /// <summary>
    /// Edits the Vanguard item in the administration program: the server's address, user name and
    /// password.
    /// </summary>
    public class MilestoneVanguardPluginUserControl : DetailUserControl
    {
        private readonly TextBox m_Address = new TextBox();
        private readonly TextBox m_UserName = new TextBox();
        private readonly TextBox m_Password = new TextBox { UseSystemPasswordChar = true };

        public MilestoneVanguardPluginUserControl()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.Controls.Add(new Label { Text = "Vanguard server" });
            table.Controls.Add(m_Address);
            table.Controls.Add(new Label { Text = "User name" });
            table.Controls.Add(m_UserName);
            table.Controls.Add(new Label { Text = "Password" });
            table.Controls.Add(m_Password);
            Controls.Add(table);
        }

        public string Address
        {
            get { return m_Address.Text; }
            set { m_Address.Text = value; }
        }

        public string UserName
        {
            get { return m_UserName.Text; }
            set { m_UserName.Text = value; }
        }

        public string Password
        {
            get { return m_Password.Text; }
            set { m_Password.Text = value; }
        }
    }
}
