using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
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
            var property = list.DataContext == null ? null : list.DataContext.GetType().GetProperty((string)list.Tag);
            var selected = property == null ? null : property.GetValue(list.DataContext, null) as IList;
            if (selected == null)
                return;
            selected.Clear();
            foreach (var item in list.SelectedItems)
                selected.Add(item);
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
