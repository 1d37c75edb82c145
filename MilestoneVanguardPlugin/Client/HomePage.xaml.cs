using MilestoneVanguardPlugin.Admin;
using Renrelor.ViewModels;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace MilestoneVanguardPlugin.Client
{
    /// <summary>
    /// The view item of the Vanguard workspace: the home page of the Vanguard server of an item.
    /// </summary>
    public partial class HomePage : ViewItemWpfUserControl
    {
        private readonly HomePageViewModel m_ViewModel;

        public HomePage(Item item)
        {
            // The view model hands the item's server and user to the backend clients before the
            // views, which read through them, are created.
            m_ViewModel = item == null ? new HomePageViewModel() : new HomePageViewModel(
                MilestoneVanguardPluginItemManager.GetProperty(item, MilestoneVanguardPluginItemManager.AddressProperty),
                MilestoneVanguardPluginItemManager.GetProperty(item, MilestoneVanguardPluginItemManager.UserNameProperty),
                MilestoneVanguardPluginItemManager.GetProperty(item, MilestoneVanguardPluginItemManager.PasswordProperty));
            DataContext = m_ViewModel;
            InitializeComponent();
        }

        public override void Init()
        {
            m_ViewModel.IsViewModelShown = true;
        }

        public override void Close()
        {
            m_ViewModel.IsViewModelShown = false;
            m_ViewModel.Dispose();
        }
    }
}
