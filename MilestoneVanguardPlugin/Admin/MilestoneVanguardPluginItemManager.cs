using System;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;

namespace MilestoneVanguardPlugin.Admin
{
    /// <summary>
    /// Manages the one Vanguard item, which keeps what the home page needs to reach the Vanguard
    /// server: its address, and the user name and password to log in with. The administration
    /// program edits it through the control this manager gives.
    /// </summary>
    public class MilestoneVanguardPluginItemManager : ItemManager
    {
        public const string AddressProperty = "Address";
        public const string UserNameProperty = "UserName";
        public const string PasswordProperty = "Password";

        private readonly Guid m_Kind;
        private MilestoneVanguardPluginUserControl m_UserControl;
        private Item m_Item;

        public MilestoneVanguardPluginItemManager(Guid kind)
        {
            m_Kind = kind;
        }

        /// <summary>
        /// A setting of an item, empty when it has none.
        /// </summary>
        public static string GetProperty(Item item, string key)
        {
            string value;
            return item != null && item.Properties.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>
        /// Only one Vanguard item is allowed: once it exists, it is returned again.
        /// </summary>
        public override Item CreateItem(string name)
        {
            Item item = Configuration.Instance.GetItems(m_Kind).FirstOrDefault();
            if (item == null)
            {
                item = new Item(new FQID(m_Kind, Guid.NewGuid()), name);
                Configuration.Instance.SaveItem(item);
            }
            return item;
        }

        public override UserControl GenerateDetailUserControl()
        {
            m_UserControl = new MilestoneVanguardPluginUserControl();
            return m_UserControl;
        }

        public override void FillUserControl(Item item)
        {
            m_Item = item;
            m_UserControl.Address = GetProperty(item, AddressProperty);
            m_UserControl.UserName = GetProperty(item, UserNameProperty);
            m_UserControl.Password = GetProperty(item, PasswordProperty);
        }

        /// <summary>
        /// Saves the edited settings on the item; refused while the address is empty.
        /// </summary>
        public override bool ValidateAndSaveUserControl()
        {
            if (m_Item == null || string.IsNullOrWhiteSpace(m_UserControl.Address))
                return false;
            m_Item.Properties[AddressProperty] = m_UserControl.Address.Trim();
            m_Item.Properties[UserNameProperty] = m_UserControl.UserName;
            m_Item.Properties[PasswordProperty] = m_UserControl.Password;
            Configuration.Instance.SaveItem(m_Item);
            return true;
        }
    }
}
