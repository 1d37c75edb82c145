using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// User control for instance properties for view item instances based on the MilestoneVanguardPlugin plugin.
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public partial class MilestoneVanguardPluginPropertiesWpfUserControl : PropertiesWpfUserControl
    {
        /// <summary>
        /// The manager supplies the items offered in the combo box and stores the id the user
        /// selects.
        /// </summary>
        MilestoneVanguardPluginViewItemManager _viewItemManager;
        /// <summary>
        /// Initializes a new instance of the <see cref="MilestoneVanguardPluginPropertiesWpfUserControl"/> class.
        /// </summary>
        /// <param name="viewItemManager"></param>
        public MilestoneVanguardPluginPropertiesWpfUserControl(MilestoneVanguardPluginViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;
            InitializeComponent();
        }

        /// <summary>
        /// Init will be invoked by the environment after the control has been added to a window element.
        /// </summary>
        /// <returns></returns>
        public override void Init()
        {
            // When ConfigItems is null, the combo box is left empty.
            if (_viewItemManager.ConfigItems != null)
            {
                FillContent(_viewItemManager.ConfigItems, _viewItemManager.SelectedItemId);
            }
        }

        /// <summary>
        /// Close is invoked by the environment before the control is being removed from the parent window/dialog/tabpage.
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        /// The entries are rebuilt from scratch, and the node whose ObjectId matches selectedId is
        /// preselected. With no match, nothing is selected.
        /// </summary>
        internal void FillContent(List<Item> config, Guid selectedId)
        {
            comboBoxID.Items.Clear();
            ComboBoxNode currentNode = null;
            foreach (Item item in config)
            {
                ComboBoxNode node = new ComboBoxNode(item);
                comboBoxID.Items.Add(node);
                if (node.Item.FQID.ObjectId == selectedId)
                {
                    currentNode = node;
                }
            }
            if (currentNode != null)
            {
                // Setting SelectedItem raises SelectionChanged, so the same id is written back to
                // the manager.
                comboBoxID.SelectedItem = currentNode;
            }
        }

        private void comboBoxID_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast assumes there is always a selection. Clear() in FillContent can raise this
            // handler with SelectedItem null.
            _viewItemManager.SelectedItemId = ((ComboBoxNode)comboBoxID.SelectedItem).Item.FQID.ObjectId;
        }
    }

    internal class ComboBoxNode
    {
        internal Item Item { get; private set; }

        internal ComboBoxNode(Item item)
        {
            this.Item = item;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The combo box displays each item by the text returned from ToString.
            return Item.Name;
        }
    }
}
