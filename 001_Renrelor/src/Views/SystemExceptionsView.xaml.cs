using System.ComponentModel;
using System.Windows.Controls;
using Renrelor.ViewModels;

namespace Renrelor.Views
{
    /// <summary>
    /// The system exceptions view.
    /// </summary>
    public partial class SystemExceptionsView : UserControl
    {
        public SystemExceptionsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model sorts the rows, so that its refreshes keep the order.
        /// </summary>
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            bool ascending = e.Column.SortDirection != ListSortDirection.Ascending;
            e.Column.SortDirection = ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            ((SystemExceptionsViewModel)DataContext).Sort(e.Column.SortMemberPath, ascending);
        }
    }
}
