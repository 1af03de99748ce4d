// Stand-in for DevExpress.Xpf.Grid.GridControl, the data grid of the part 003 views. Written from
// those callers: ItemsSource, View (a TableView), VisibleRowCount, GetRowHandleByVisibleIndex,
// GetRow, ExpandMasterRow with MasterRowExpanded/MasterRowCollapsed, ItemsSourceChanged, and a
// PropertyChanged notice for VisibleRowCount, and the selected row (SelectedItem) and rows
// (SelectedItems, a list of the view model's that the grid keeps in step). A WPF ListBox: a row
// handle is the row's index in the ItemsSource, a visible index its place among the rows the items
// view shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public delegate void RowEventHandler(object sender, RowEventArgs e);

    /// <summary>
    /// A master row changed its expanded state.
    /// </summary>
    public class RowEventArgs : RoutedEventArgs
    {
        public RowEventArgs(RoutedEvent routedEvent, int rowHandle, object row)
            : base(routedEvent)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; private set; }

        public object Row { get; private set; }
    }

    public class GridControl : ListBox, INotifyPropertyChanged
    {
        /// <summary>
        /// The handle GetRowHandleByVisibleIndex gives for an index with no row.
        /// </summary>
        public const int InvalidRowHandle = int.MinValue;

        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(TableView), typeof(GridControl),
                                        new PropertyMetadata(null, OnViewChanged));

        public static readonly new DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(GridControl));

        public static readonly RoutedEvent MasterRowExpandedEvent =
            EventManager.RegisterRoutedEvent("MasterRowExpanded", RoutingStrategy.Direct, typeof(RowEventHandler), typeof(GridControl));

        public static readonly RoutedEvent MasterRowCollapsedEvent =
            EventManager.RegisterRoutedEvent("MasterRowCollapsed", RoutingStrategy.Direct, typeof(RowEventHandler), typeof(GridControl));

        private readonly HashSet<int> _expandedMasterRows = new HashSet<int>();
        private int _visibleRowCount;

        public GridControl()
        {
            View = new TableView();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after ItemsSource is replaced.
        /// </summary>
        public event EventHandler ItemsSourceChanged;

        public event RowEventHandler MasterRowExpanded
        {
            add { AddHandler(MasterRowExpandedEvent, value); }
            remove { RemoveHandler(MasterRowExpandedEvent, value); }
        }

        public event RowEventHandler MasterRowCollapsed
        {
            add { AddHandler(MasterRowCollapsedEvent, value); }
            remove { RemoveHandler(MasterRowCollapsedEvent, value); }
        }

        /// <summary>
        /// The view that shows the rows.
        /// </summary>
        public TableView View
        {
            get { return (TableView)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        /// <summary>
        /// The bound list that holds the selected rows.
        /// </summary>
        public new IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// The number of rows the items view shows, after its filter.
        /// </summary>
        public int VisibleRowCount
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// The handle of the row shown at the visible index, or <see cref="InvalidRowHandle"/>.
        /// </summary>
        public int GetRowHandleByVisibleIndex(int visibleIndex)
        {
            if (visibleIndex < 0 || visibleIndex >= Items.Count)
                return InvalidRowHandle;
            return IndexInSource(Items[visibleIndex]);
        }

        /// <summary>
        /// The data row with the handle, or null when there is none.
        /// </summary>
        public object GetRow(int rowHandle)
        {
            if (rowHandle < 0)
                return null;
            IEnumerable source = ItemsSource ?? Items;
            var list = source as IList;
            if (list != null)
                return rowHandle < list.Count ? list[rowHandle] : null;

            int index = 0;
            foreach (object row in source)
            {
                if (index++ == rowHandle)
                    return row;
            }
            return null;
        }

        /// <summary>
        /// Expands the detail of the master row with the handle; raises MasterRowExpanded when the
        /// row exists and was not expanded.
        /// </summary>
        public void ExpandMasterRow(int rowHandle)
        {
            object row = GetRow(rowHandle);
            if (row == null || !_expandedMasterRows.Add(rowHandle))
                return;
            RaiseEvent(new RowEventArgs(MasterRowExpandedEvent, rowHandle, row));
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Handles belong to the old rows.
            _expandedMasterRows.Clear();
            EventHandler handler = ItemsSourceChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
            UpdateVisibleRowCount();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            IList selected = SelectedItems;
            if (selected == null)
                return;
            foreach (object row in e.RemovedItems)
                selected.Remove(row);
            foreach (object row in e.AddedItems)
                selected.Add(row);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            UpdateVisibleRowCount();
        }

        private void UpdateVisibleRowCount()
        {
            if (_visibleRowCount == Items.Count)
                return;
            _visibleRowCount = Items.Count;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("VisibleRowCount"));
        }

        private int IndexInSource(object row)
        {
            IEnumerable source = ItemsSource ?? Items;
            var list = source as IList;
            if (list != null)
                return list.IndexOf(row);

            int index = 0;
            foreach (object item in source)
            {
                if (Equals(item, row))
                    return index;
                index++;
            }
            return InvalidRowHandle;
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl)d;
            var oldView = e.OldValue as TableView;
            if (oldView != null && oldView.Grid == grid)
                oldView.Grid = null;
            var newView = e.NewValue as TableView;
            if (newView != null)
                newView.Grid = grid;
        }
    }
}
