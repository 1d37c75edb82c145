using System.Windows;
using System.Windows.Controls;
using VideoOS.Platform.Client;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// A settings panel plugin providing settings for the entire MilestoneVanguardPlugin.
    /// </summary>
    public class MilestoneVanguardPluginSettingsPanelPlugin : SettingsPanelPlugin
    {
        private UserControl _userControl;

        /// <summary>
        /// Gets the unique id for this settings panel plugin.
        /// It is recommended to use the same here as declared in the plugin definition, as required by the Show method.
        /// Ids for settings panel plugins are unique within each plugin definition's SettingsPanelPlugins collection.
        /// </summary>
        /// <value>The id.</value>
        public override System.Guid Id
        {
            get { return MilestoneVanguardPluginDefinition.MilestoneVanguardPluginSettingsPanel; }
        }

        /// <summary>
        /// Gets the title of this settings panel plugin.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get { return "Vanguard"; }
        }

        /// <summary>
        /// Close the settings panel group. Should free up resources used.
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        /// Close is invoked by the environment when the control should be removed from parent window/page/...
        /// </summary>
        public override void CloseUserControl()
        {
            // Only the reference is dropped here, and the next GenerateUserControl call builds a
            // new control.
            _userControl = null;
        }

        /// <summary>
        /// Gets the UserControl this settings panel plugin makes available.
        /// </summary>
        /// <returns>The generated instance, or any available one.</returns>
        public override UserControl GenerateUserControl()
        {
            _userControl = new MilestoneVanguardPluginSettingsPanelControl(this);
            return _userControl;
        }

        /// <summary>
        /// Initializes this settings panel plugin.
        /// </summary>
        /// <returns></returns>
        public override void Init()
        {
            // Loads the stored properties before any control reads them with GetProperty.
            LoadProperties(false);
        }

        /// <summary>
        /// Save all properties received by the SetProperties method.
        /// </summary>
        /// <param name="errorMessage">An error message, if the save was not successful.</param>
        /// <returns>True if the save was a success, otherwise False.</returns>
        public override bool TrySaveChanges(out string errorMessage)
        {
            // This always reports success, so callers never receive an error message.
            SaveProperties(false);
            errorMessage = string.Empty;
            return true;
        }
    }
}
