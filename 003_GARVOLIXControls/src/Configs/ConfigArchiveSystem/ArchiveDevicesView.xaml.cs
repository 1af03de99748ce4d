/*
 * Code-behind for a grid of channel record modes. When a view model arrives as DataContext, it
 * subscribes to that model's request to show a modal channel-selection dialog. The grid handlers
 * remove most items from the column header menu and give the record-mode filter its own two
 * choices. Each time the visible row count changes, the visible rows are sent to the view model.
 * An editor validator turns the apply button on or off, and focusing the schedule combo selects
 * the matching radio button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.Controls.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs;


namespace GARVOLIX.Controls.Configs.ConfigArchiveSystem
{
    /// <summary>
    /// Окно для редактирования всех параметров записи.
    /// Панель Архив->Тревоги
    /// </summary>
    public partial class ContinuousRecordModeView : UserControl
    {
        #region Поля и Свойства

        /// <summary>
        /// The as-cast yields null when the DataContext does not implement the record-mode
        /// interface.
        /// </summary>
        public GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces.IContinuousRecordModeVm ViewModel
        {
            get { return DataContext as GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces.IContinuousRecordModeVm; }
        }
        #endregion

        #region Конструкторы

        public ContinuousRecordModeView()
        {
            InitializeComponent();
            // The DataContext is usually assigned after construction, so the handler attaches to
            // each new view model as it arrives.
            DataContextChanged += RecordModesView_DataContextChanged;
        }

        private void RecordModesView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as IContinuousRecordModeVm;
            // A cleared DataContext, or one of another type, is ignored.
            if (viewModel == null) return;
            viewModel.OnChannelsSelectDialogShow += vm_OnChannelsSelectDialogShow;
        }
        #endregion

        #region Методы
        private void vm_OnChannelsSelectDialogShow(object sender, ChannelsSelectDialogEventArgs e)
        {
            // The dialog receives the window view model carried by the event. Its owner is the
            // window hosting this control, so it stays above that window. ShowDialog blocks until
            // the dialog closes.
            var dialog = new ChannelsSelectDialogView(e.WindowVm)
            {
                Owner = Window.GetWindow(this),
            };
            dialog.ShowDialog();
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// Обработчик события скрытия пунктов контекстного меню для заголовков столбцов таблицы 
        /// </summary>
        /// <param name="sender">Объект, породивший событие. </param>
        /// <param name="e">GridMenuEventArgs, содержит информацию о событии. </param>
        private void View_OnShowGridMenu(object sender, GridMenuEventArgs e)
        {
            // Only column header menus are trimmed; other menu types keep all their items.
            if ((e.MenuType != GridMenuType.Column) || (!e.MenuType.HasValue)) return;

            // Each customization removes one built-in item by name, covering sorting, grouping,
            // the column chooser, best fit and the filter editor.
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemSortAscending" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemSortDescending" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemClearSorting" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemGroupColumn" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemGroupBox" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "ItemColumnChooser" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "BestFit" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "BestFitColumns" });
            e.Customizations.Add(new RemoveBarItemAndLinkAction { ItemName = "FilterEditor" });
        }

        /// <summary>
        /// Обработчик события показа окна выбора условий
        /// для наложения условий на одну из колонок таблицы
        /// </summary>
        /// <param name="sender">Объект, породивший событие.</param>
        /// <param name="e">FilterPopupEventArgs содержит информацию о событии.</param>
        private void View_OnShowFilterPopup(object sender, FilterPopupEventArgs e)
        {
            // Only the SelectedRecordMode column gets a custom list, with exactly two entries that
            // map display text to RecordMode.Stop and RecordMode.Schedule.
            if(e.Column.FieldName == "SelectedRecordMode")
            {
                var comboBoxItems = new List<object>
                {
                    new CustomComboBoxItem
                        {
                            DisplayValue = "Выкл", 
                            EditValue = RecordMode.Stop
                        },
                    new CustomComboBoxItem
                        {
                            DisplayValue = "По расписанию", 
                            EditValue = RecordMode.Schedule
                        }
                };

                // These items replace the filter list the grid would otherwise build.
                e.ComboBoxEdit.ItemsSource = comboBoxItems;
            }
            
        }

        /// <summary>
        /// Отлавливает событие загрузки строки и отправляет 
        /// список строк на сохранение во вьюмодели(SaveVisibleRow).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">событие</param>
        private void AlarmRulesGrid_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are skipped, so the list is rebuilt only when the number of
            // visible rows changes, for example after filtering.
            if (!e.PropertyName.Equals("VisibleRowCount"))
            {
                return;
            }

            var visibleRows = new List<IContinuousRecordModeChannelVm>();
            var grid = sender as GridControl;
            if (grid == null)
            {
                return;
            }

            // Visible indexes from 0 to VisibleRowCount-1 are mapped to row handles and then to
            // row objects, which keeps the on-screen order. The cast throws if a row is not an
            // IContinuousRecordModeChannelVm.
            for (int i = 0; i < grid.VisibleRowCount; i++)
            {
                var handle = grid.GetRowHandleByVisibleIndex(i);
                visibleRows.Add((IContinuousRecordModeChannelVm)grid.GetRow(handle));
            }
            // The view model receives the whole visible list on every change.
            ViewModel.SaveVisibleRow(visibleRows);
        }

        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            if (e.Value == null) return;

            // Zero passes, as does any value of 10 or more. For example, 5 is rejected and
            // disables apply, while 0 or 12 pass. Convert.ToDecimal throws on a value it cannot
            // convert.
            if (Convert.ToDecimal(e.Value) != 0m && Convert.ToDecimal(e.Value) < 10m)
            {
                // The button state is set on every validation, so the editor validated last
                // decides whether apply is enabled.
                ApplyButtonControl.IsEnabled = false;
                e.IsValid = false;
                e.ErrorContent = ViewModels.Resources.ValidationErrorIncorrectRange;
            }
            else
            {
                ApplyButtonControl.IsEnabled = true;
                e.IsValid = true;
            }
        }

        private void CbSchedule_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Показание фокуса при наведения на combobox записи по расписанию
            var cb = sender as ComboBox;
            if(cb == null) return;

                // Finds a sibling RadioButton named "Schedule" in the parent panel; the cast
                // requires the combo's parent to be a StackPanel.
                var radioButtonSchedule = ((StackPanel) cb.Parent).Children.OfType<RadioButton>().
                    Select(child => child).FirstOrDefault(ch => ch.Name == "Schedule");

            // Focusing the schedule combo therefore also selects schedule mode.
            if (radioButtonSchedule != null) radioButtonSchedule.IsChecked = true;
        }
        #endregion
    }
}
