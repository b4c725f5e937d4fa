/*
 * Handles a DataGrid's Sorting event by flipping the clicked column's sort direction. It then
 * builds a SynergyColumnSort comparer for that column and sets it as the custom sort of the
 * default view over ItemsSource. Setting the event as handled stops the grid's built-in sort from
 * running as well, so the comparer decides the row order.
 */
namespace Symphony.Conductor.Triggers
{
    using Symphony.Conductor.Framework;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Interactivity;

    /// <summary>DataGrid custom sorting class</summary>
    public class DataGridCustomerSorting : TriggerAction<FrameworkElement>
    {
        // Using a DependencyProperty as the backing store for ItemsSource. This enables animation, styling, binding, etc...
        /// <summary>ItemsSource dependency property</summary>
        public static DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(IEnumerable),
                typeof(DataGridCustomerSorting),
                new PropertyMetadata(null));

        /// <summary>Gets or sets the Item source dependency property</summary>
        public IEnumerable ItemsSource
        {
            get
            {
                return ((IEnumerable)this.GetValue(ItemsSourceProperty));
            }

            [param: In]
            set
            {
                        this.SetValue(ItemsSourceProperty, value);
            }
        }

        /// <summary>Invoke method - Called when the trigger is invoked</summary>
        /// <param name="eArgs">Event args object</param>
        /// <seealso cref="System.Windows.Interactivity.TriggerAction"/>
        protected override void Invoke(
            [In] object eArgs)
        {
            // The cast only works when this action is attached to the DataGrid Sorting event,
            // since that event supplies DataGridSortingEventArgs.
            DataGridSortingEventArgs dgEventArgs = (DataGridSortingEventArgs)eArgs;
            DataGridColumn dgColumn = dgEventArgs.Column;
            SynergySortOrder sortOrder = default(SynergySortOrder);
            ListSortDirection? sortDirection = dgColumn.SortDirection;
            // Flips the direction: a column with no direction yet goes to ascending, descending
            // goes to ascending, and ascending goes to descending. The column's own SortDirection
            // is set too, so the header arrow matches the order used.
            if (sortDirection != null)
            {
                switch ((ListSortDirection)dgColumn.SortDirection)
                {
                    case ListSortDirection.Descending:
                        sortOrder = SynergySortOrder.Ascending;
                        dgColumn.SortDirection = ListSortDirection.Ascending;
                        break;
                    case ListSortDirection.Ascending:
                        sortOrder = SynergySortOrder.Descending;
                        dgColumn.SortDirection = ListSortDirection.Descending;
                        break;
                }
            }
            else
            {
                sortOrder = SynergySortOrder.Ascending;
                dgColumn.SortDirection = ListSortDirection.Ascending;
            }

            // DataGridColumn does not override ToString, so this gives the full type name of the
            // column.
            var columnType = dgColumn.ToString();
            SynergyColumnSort aSort;
            // Only an exact type-name match picks the combo-box or template constructor, because
            // each reads the sort key from a different place. Text and check-box columns, and any
            // other type, take the bound-column path.
            if (columnType == "System.Windows.Controls.DataGridComboBoxColumn")
            {
                aSort = new SynergyColumnSort(sortOrder, (DataGridComboBoxColumn)dgColumn);
            }
            else if (columnType == "System.Windows.Controls.DataGridTemplateColumn")
            {
                aSort = new SynergyColumnSort(sortOrder, (DataGridTemplateColumn)dgColumn);
            }
            else
            {
                aSort = new SynergyColumnSort(sortOrder, (DataGridBoundColumn)dgColumn);
            }

            // For a list source, WPF gives a ListCollectionView as the default view. The same view
            // is shared by every control bound to ItemsSource, and setting CustomSort re-sorts it
            // at once.
            ListCollectionView lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(this.ItemsSource);
            lcv.CustomSort = aSort;

            // Marks the event as handled so the DataGrid does not apply its own SortDescriptions
            // on top of the custom sort.
            dgEventArgs.Handled = true;
        }
    }
}
