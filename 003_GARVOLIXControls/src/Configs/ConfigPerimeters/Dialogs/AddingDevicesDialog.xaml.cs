/*
 * Adjusts this device-adding dialog's grid through two event handlers that share no state. When a
 * filter popup opens on a non-empty grid, the Result column gets a fixed pair of localized choices
 * mapped to false and true, and the Comment column's list is cut down to three fixed entries. When
 * a column header menu opens, ten items covering sorting, grouping, column chooser, best fit,
 * filter editor and search panel are removed from it.
 */
#region

using System.Windows;
using DevExpress.Xpf.Grid;
using GARVOLIX.Controls.DataGrids;
using GARVOLIX.Controls.Utils;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.WindowBase;

#endregion

namespace GARVOLIX.Controls.Configs.ConfigPerimeters.Dialogs
{
    public partial class AddingDevicesDialog : GarvolixWindowDialogContentBase
    {
        public AddingDevicesDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before a column's filter popup is shown and edits e.ComboBoxEdit.ItemsSource in
        /// place; columns other than Result and Comment keep their default list.
        /// </summary>
        private void AddingDevicesDialog_OnShowFilterPopup(object sender, FilterPopupEventArgs e)
        {
            // The handler must be attached to a GarvolixTableView; any other sender fails this
            // cast.
            var view = (GarvolixTableView)sender;

            // With no visible rows the popup is left as the grid built it, for both columns.
            if (view.Grid.VisibleRowCount == 0)
                return;

            var column = e.Column;
            switch (column.FieldName)
            {
                case "Result":
                    // Replaces the whole list, so the Result filter offers exactly two entries
                    // whatever the rows hold: the not-added text filters on false, the added text
                    // on true.
                    e.ComboBoxEdit.ItemsSource = new System.Collections.Generic.List<object>
                    {new CustomComboBoxItem {DisplayValue = UiCoreResource.AutoFindDevicesControl_Filter_IsNotAdded, EditValue = false},
                        new CustomComboBoxItem{ DisplayValue = UiCoreResource.AutoFindDevicesControl_Filter_IsAdded, EditValue = true}};
                    break;
                case "Comment":
                    {
                        // If the popup's items are not an IList<object>, the cast yields null and
                        // the list is left unchanged.
                        var collection = e.ComboBoxEdit.ItemsSource as System.Collections.Generic.IList<object>;
                        // Matches are collected first and removed in a second pass, because
                        // removing from a list during its foreach throws
                        // InvalidOperationException.
                        var addToRemove = new System.Collections.Generic.List<object>();
                        if (collection != null)
                        {
                            foreach (var item in collection)
                            {
                                var ci = item as CustomComboBoxItem;
                                if (ci == null) continue;
                                // Keeps only the three listed entries; for items "(Все)", "abc",
                                // "(Пустое)" the loop marks only "abc" for removal, and items that
                                // are not CustomComboBoxItem are skipped and so remain.
                                if(!ci.DisplayValue.Equals("(Все)")
                                    && !ci.DisplayValue.Equals("(Пустое)")
                                    && !ci.DisplayValue.Equals("(Не пустое)")
                                )
                                addToRemove.Add(item);
                            }
                            foreach (var remove in addToRemove)
                            {
                                collection.Remove(remove);
                            }
                        }
                    }
                    break;
            }
        }

        private void DataViewBase_OnShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // Only column header menus are trimmed; every other grid menu keeps its default items.
            if (e.MenuType != GridMenuType.Column)
                return;

            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "ItemSortAscending" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "ItemSortDescending" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "ItemClearSorting" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "ItemGroupColumn" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "ItemGroupBox" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "ItemColumnChooser" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "BestFit" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "BestFitColumns" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "FilterEditor" });
            e.Customizations.Add(new DevExpress.Xpf.Bars.RemoveBarItemAndLinkAction { ItemName = "SearchPanel" });
        }
    }
}
