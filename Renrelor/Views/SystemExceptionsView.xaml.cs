using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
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
            // Sort replaces the rows, and the grid then clears every column's direction.
            ((SystemExceptionsViewModel)DataContext).Sort(e.Column.SortMemberPath, ascending);
            e.Column.SortDirection = ascending ? ListSortDirection.Ascending : ListSortDirection.Descending;
        }
    }

    /// <summary>
    /// The "To" date picker: a chosen day ends at its last moment, so the range includes it.
    /// </summary>
    public class EndOfDayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? Binding.DoNothing : ((DateTime)value).Date.AddDays(1).AddTicks(-1);
        }
    }
}
