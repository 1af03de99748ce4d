using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;

namespace GARVOLIX.Controls.Configs
{
    /// <summary>
    /// The settings screens by view model type, and the selection handlers of their lists for the
    /// view models that act on several selected rows.
    /// </summary>
    public partial class SettingsViews : ResourceDictionary
    {
        public SettingsViews()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies the list's selected rows into the collection its view model exposes under the
        /// name the list's Tag holds (the rows that edit, delete and add commands act on).
        /// </summary>
        private void SelectedItems_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = (ListBox)sender;
            CopySelection(list, list.SelectedItems);
        }

        /// <summary>
        /// The same for a calendar's selected dates (the holiday calendar's dates to add).
        /// </summary>
        private void SelectedDates_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var calendar = (Calendar)sender;
            CopySelection(calendar, calendar.SelectedDates);
        }

        private static void CopySelection(FrameworkElement element, IEnumerable items)
        {
            var property = element.DataContext == null ? null : element.DataContext.GetType().GetProperty((string)element.Tag);
            var selected = property == null ? null : property.GetValue(element.DataContext, null) as IList;
            if (selected == null)
                return;
            selected.Clear();
            foreach (var item in items)
                selected.Add(item);
        }

        /// <summary>
        /// Hides the copy mode that would copy the edited day onto itself (HideScheduleCopyMode).
        /// </summary>
        private void CopyModes_OnLoaded(object sender, RoutedEventArgs e)
        {
            var list = (ListBox)sender;
            var vm = list.DataContext as ISchedulesCopyControlVm;
            if (vm == null)
                return;
            foreach (ListBoxItem item in list.Items)
                item.Visibility = Equals(item.Tag, vm.HideScheduleCopyMode) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Hands the record modes tab the rows its grid shows (the copy commands with filters act on
        /// them), as ContinuousRecordModeView does for its tab.
        /// </summary>
        private void RecordModesRows_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var grid = (GridControl)sender;
            var vm = grid.DataContext as IRecordModesVm;
            if (vm == null || e.PropertyName != "VisibleRowCount")
                return;
            vm.SaveVisibleRow(Enumerable.Range(0, grid.VisibleRowCount)
                .Select(i => (IRecordModeChannelVm)grid.GetRow(grid.GetRowHandleByVisibleIndex(i))).ToList());
        }

        /// <summary>
        /// Hands the schedules list its selected schedules (delete acts on all of them).
        /// </summary>
        private void SelectedSchedules_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = (ListBox)sender;
            var vm = list.DataContext as ISchedulesListControlVm;
            if (vm != null)
                vm.SelectedSchedules = list.SelectedItems.Cast<object>().ToList();
        }
    }
}
