using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// One Vanguard view item: it shows the home page of the Vanguard item it is set to (SelectedItemId),
    /// or of the only one there is.
    /// </summary>
    public class MilestoneVanguardPluginViewItemManager : ViewItemManager
    {
        /// <summary>
        /// The configured Vanguard items the view item can be set to.
        /// </summary>
        public List<Item> ConfigItems
        {
            get { return Configuration.Instance.GetItems(MilestoneVanguardPluginDefinition.MilestoneVanguardPluginKind); }
        }

        /// <summary>
        /// The id of the Vanguard item the view item shows.
        /// </summary>
        public Guid SelectedItemId { get; set; }

        public Item SelectedItem
        {
            get { return ConfigItems.FirstOrDefault(i => i.FQID.ObjectId == SelectedItemId) ?? ConfigItems.FirstOrDefault(); }
        }

        public override ViewItemWpfUserControl GenerateViewItemWpfUserControl()
        {
            return new HomePage(SelectedItem);
        }

        public override PropertiesWpfUserControl GeneratePropertiesWpfUserControl()
        {
            return new MilestoneVanguardPluginPropertiesWpfUserControl(this);
        }
    }
}
