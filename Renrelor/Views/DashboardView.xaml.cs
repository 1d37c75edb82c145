using System.Windows;
using System.Windows.Controls;
using Renrelor.Utilities;
using Renrelor.ViewModels;

namespace Renrelor.Views
{
    /// <summary>
    /// The general dashboard.
    /// </summary>
    public partial class DashboardView : UserControl
    {
        public DashboardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An alert tile opens the system exceptions of its level ("Low", "Medium", "High").
        /// </summary>
        private void AlertTile_Click(object sender, RoutedEventArgs e)
        {
            SystemExceptionsViewModel.Instance.SetFilter((string)((Button)sender).Tag);
            Globals.Instance.SelectedMainView = "SystemExceptions";
        }
    }
}
