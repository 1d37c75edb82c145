using System.Windows.Controls;

namespace Renrelor.Views
{
    /// <summary>
    /// The element-type, vendor and protocol filters of the network map.
    /// </summary>
    public partial class EntitySelectionView : UserControl
    {
        public EntitySelectionView()
        {
            InitializeComponent();
        }
    }
}
