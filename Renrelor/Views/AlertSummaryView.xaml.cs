using System.Windows.Controls;

namespace Renrelor.Views
{
    /// <summary>
    /// The alert summary that ContentWrapperWindow shows for an AlertSummaryViewModel.
    /// </summary>
    public partial class AlertSummaryView : UserControl
    {
        public AlertSummaryView()
        {
            InitializeComponent();
        }
    }
}
