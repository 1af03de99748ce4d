// Stand-in for DevExpress.Xpf.Grid.TableView, the view of a GridControl, as the part 003 views use
// it: Grid (the owning grid), PostEditor, and the ShowGridMenu, ShowFilterPopup and
// CellValueChanging events their handlers are written for. GARVOLIX's GarvolixTableView derives
// from it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid
{
    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    public delegate void FilterPopupEventHandler(object sender, FilterPopupEventArgs e);

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class TableView : Control
    {
        public static readonly RoutedEvent ShowGridMenuEvent =
            EventManager.RegisterRoutedEvent("ShowGridMenu", RoutingStrategy.Direct, typeof(GridMenuEventHandler), typeof(TableView));

        public static readonly RoutedEvent ShowFilterPopupEvent =
            EventManager.RegisterRoutedEvent("ShowFilterPopup", RoutingStrategy.Direct, typeof(FilterPopupEventHandler), typeof(TableView));

        public static readonly RoutedEvent CellValueChangingEvent =
            EventManager.RegisterRoutedEvent("CellValueChanging", RoutingStrategy.Direct, typeof(CellValueChangedEventHandler), typeof(TableView));

        /// <summary>
        /// The grid this view shows; set when the view is assigned to GridControl.View.
        /// </summary>
        public GridControl Grid { get; internal set; }

        public event GridMenuEventHandler ShowGridMenu
        {
            add { AddHandler(ShowGridMenuEvent, value); }
            remove { RemoveHandler(ShowGridMenuEvent, value); }
        }

        public event FilterPopupEventHandler ShowFilterPopup
        {
            add { AddHandler(ShowFilterPopupEvent, value); }
            remove { RemoveHandler(ShowFilterPopupEvent, value); }
        }

        public event CellValueChangedEventHandler CellValueChanging
        {
            add { AddHandler(CellValueChangingEvent, value); }
            remove { RemoveHandler(CellValueChangingEvent, value); }
        }

        /// <summary>
        /// Writes the value of the editor that has the keyboard focus inside the grid to its bound
        /// source, so an edit in progress reaches the data.
        /// </summary>
        public void PostEditor()
        {
            var focused = Keyboard.FocusedElement as DependencyObject;
            if (focused == null || Grid == null || !Grid.IsAncestorOf(focused))
                return;

            BindingExpression expression = null;
            if (focused is TextEdit)
                expression = BindingOperations.GetBindingExpression(focused, TextEdit.EditValueProperty);
            if (expression == null && focused is TextBox)
                expression = BindingOperations.GetBindingExpression(focused, TextBox.TextProperty);
            if (expression == null && focused is ToggleButton)
                expression = BindingOperations.GetBindingExpression(focused, ToggleButton.IsCheckedProperty);
            if (expression == null && focused is Selector)
                expression = BindingOperations.GetBindingExpression(focused, Selector.SelectedItemProperty);

            if (expression != null)
                expression.UpdateSource();
        }
    }
}
