using System.Windows.Controls;

namespace Renrelor.Views
{
    /// <summary>
    /// The switch ports view.
    /// </summary>
    public partial class Dashboard3View : UserControl
    {
        public Dashboard3View()
        {
            InitializeComponent();
        }
    }
}
