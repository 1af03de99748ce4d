// Stand-in for the grid event arguments and helper types of DevExpress.Xpf.Grid that the part 003
// handlers take: GridMenuEventArgs with GridMenuType and the menu Customizations,
// FilterPopupEventArgs with the filtered GridColumn and its ComboBoxEdit, CustomComboBoxItem (a
// filter entry), and CellValueChangedEventArgs.
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// The kind of grid element a menu opens for.
    /// </summary>
    public enum GridMenuType
    {
        /// <summary>The menu of a column header.</summary>
        Column
    }

    /// <summary>
    /// A grid menu is about to open; handlers add the changes to make to its items.
    /// </summary>
    public class GridMenuEventArgs : RoutedEventArgs
    {
        private readonly ObservableCollection<IControllerAction> _customizations = new ObservableCollection<IControllerAction>();

        public GridMenuEventArgs(RoutedEvent routedEvent, GridMenuType? menuType)
            : base(routedEvent)
        {
            MenuType = menuType;
        }

        public GridMenuType? MenuType { get; private set; }

        /// <summary>
        /// The changes to apply to the menu's items, in order.
        /// </summary>
        public ObservableCollection<IControllerAction> Customizations
        {
            get { return _customizations; }
        }
    }

    /// <summary>
    /// A column of a grid, named by the data field it shows.
    /// </summary>
    public class GridColumn : DependencyObject
    {
        public static readonly DependencyProperty FieldNameProperty =
            DependencyProperty.Register("FieldName", typeof(string), typeof(GridColumn), new PropertyMetadata(string.Empty));

        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }
    }

    /// <summary>
    /// A column's filter drop-down is about to open; handlers may change its items.
    /// </summary>
    public class FilterPopupEventArgs : RoutedEventArgs
    {
        public FilterPopupEventArgs(RoutedEvent routedEvent, GridColumn column, ComboBoxEdit comboBoxEdit)
            : base(routedEvent)
        {
            Column = column;
            ComboBoxEdit = comboBoxEdit;
        }

        public GridColumn Column { get; private set; }

        /// <summary>
        /// The drop-down that lists the filter entries.
        /// </summary>
        public ComboBoxEdit ComboBoxEdit { get; private set; }
    }

    /// <summary>
    /// A filter entry: the text shown and the value filtered on.
    /// </summary>
    public class CustomComboBoxItem
    {
        public object DisplayValue { get; set; }

        public object EditValue { get; set; }

        public override string ToString()
        {
            return DisplayValue == null ? string.Empty : DisplayValue.ToString();
        }
    }

    /// <summary>
    /// A cell value is being changed by its editor.
    /// </summary>
    public class CellValueChangedEventArgs : RoutedEventArgs
    {
        public CellValueChangedEventArgs(RoutedEvent routedEvent, int rowHandle, object value)
            : base(routedEvent)
        {
            RowHandle = rowHandle;
            Value = value;
        }

        public int RowHandle { get; private set; }

        public object Value { get; private set; }
    }
}
