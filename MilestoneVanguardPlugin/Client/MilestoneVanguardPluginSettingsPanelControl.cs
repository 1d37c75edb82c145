/*
 * Shows one text box for the settings panel plugin's "aSettingId" property. The constructor loads
 * the stored value, and each text change writes the new value back to the plugin and saves it at
 * once. If saving fails, the plugin's error message is shown in a dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace MilestoneVanguardPlugin.Client
{
    public partial class MilestoneVanguardPluginSettingsPanelControl : UserControl
    {
        private readonly MilestoneVanguardPluginSettingsPanelPlugin _plugin;
        private const string _propertyId = "aSettingId";

        public MilestoneVanguardPluginSettingsPanelControl(MilestoneVanguardPluginSettingsPanelPlugin plugin)
        {
            _plugin = plugin;
            InitializeComponent();

            _aSettingTextBox.Text = _plugin.GetProperty(_propertyId);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            _plugin.SetProperty(_propertyId, _aSettingTextBox.Text);
            string errorMessage;
            if (!_plugin.TrySaveChanges(out errorMessage))
            {
                MessageBox.Show(errorMessage);
            }
        }
    }
}
