/*
 * Code-behind for the archive fragments page, which adjusts two built-in behaviours of the
 * DevExpress grid before they reach the user. The column header context menu is trimmed, and the
 * filter drop-down gets a fixed two-value list for the IsSelected column. Both handlers act only
 * on the event arguments and keep no state of their own.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using GARVOLIX.Controls.Resources;

namespace GARVOLIX.Controls.DownloadArchive
{
    /// <summary>
    /// Контрол страницы фрагментов архива
    /// </summary>
    public partial class DownloadArchivePageControl
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public DownloadArchivePageControl()
        {
            InitializeComponent();
        }

        #endregion // Конструкторы

        #region Обработчики событий

        /// <summary>
        /// Обработчик показа меню фрагментов архива
        /// </summary>
        private void DataViewBase_OnShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // MenuType is nullable. A null type or any menu other than a column header menu is
            // left unchanged.
            if (e.MenuType == null || e.MenuType.Value != GridMenuType.Column)
                return;

            // Each action removes the built-in item with this name before the menu opens. These
            // nine remove the sorting, grouping, column chooser, best-fit and filter-editor
            // entries.
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemSortAscending" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemSortDescending" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemClearSorting" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemGroupColumn" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemGroupBox" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "ItemColumnChooser" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "BestFit" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "BestFitColumns" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction() { ItemName = "FilterEditor" });
        }

        /// <summary>
        /// Показ фильтра таблицы "Фрагменты архива"
        /// </summary>
        private void DownloadArchivePageControl_GarvolixTableView_ShowFilterPopup(object sender, FilterPopupEventArgs e)
        {
            var view = sender as Controls.DataGrids.GarvolixTableView;
            // With no visible rows, the filter offers nothing. A null ItemsSource empties the
            // drop-down, and the early return skips the custom list below.
            if( view.Grid.VisibleRowCount == 0 )
            {
                e.ComboBoxEdit.ItemsSource = null;
                return;
            }

            // Columns other than IsSelected keep the values the grid fills in itself.
            if (e.Column.FieldName != "IsSelected")
                return;

            var list = new List<object>();
            if (e.Column.FieldName == "IsSelected")
            {
                // Two entries appear, unchecked first and then checked. Each has localized display
                // text, and its EditValue is the boolean the filter compares with the field.
                list.Add( new CustomComboBoxItem()
                              {
                                  DisplayValue = UiCoreResource.DownloadArchivePageControl_TableFilterUnChecked,
                                  EditValue = false
                              } );

                list.Add( new CustomComboBoxItem()
                              {
                                  DisplayValue = UiCoreResource.DownloadArchivePageControl_TableFilterChecked,
                                  EditValue = true
                              } );

                // This replaces the grid's own value list for this column.
                e.ComboBoxEdit.ItemsSource = list;
            }
        }

        #endregion // Обработчики событий
    }
}
