/*
 * Closes this dialog with a true result when its IScheduleEditViewModel raises OnApply,
 * subscribing each time DataContext changes to such a view model. On close it detaches the
 * DataContextChanged handler and then clears DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigSchedules.Interfaces;


namespace GARVOLIX.Controls.Configs.ConfigSchedules
{
    public partial class ScheduleAddEditDialog
    {
        public ScheduleAddEditDialog()
        {
            InitializeComponent();
            DataContextChanged += ScheduleAddEditContextChanged;
        }

        private void ScheduleAddEditContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = (e.NewValue) as IScheduleEditViewModel;

            if (vm != null)
            {
                vm.OnApply += vm_OnApply;
            }
        }

        private void vm_OnApply(object sender, EventArgs e)
        {
            DialogResult = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Detaching first means the DataContext = null below does not run the context-changed
            // handler.
            DataContextChanged -= ScheduleAddEditContextChanged;
            DataContext = null;
        }
    }
}
