/*
 * Closes this dialog with a true result when its ILoginPasswordAddEditVm raises OnApply; the
 * subscription is made each time DataContext changes to such a view model. On close the dialog
 * removes its DataContextChanged handler, unsubscribes from the current view model and only then
 * clears DataContext, since the unsubscribe step reads DataContext.
 */
using System;
using System.Windows;
using GARVOLIX.Controls.DataGrids;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces;


namespace GARVOLIX.Controls.Configs.ConfigPerimeters.Dialogs
{
    public partial class LoginPasswordAddDialog
    {
        public LoginPasswordAddDialog()
        {
            InitializeComponent();
            DataContextChanged += LoginPasswordAddEditContextChanged;
        }

        private void LoginPasswordAddEditContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = (e.NewValue) as ILoginPasswordAddEditVm;

            if (vm != null)
            {
                vm.OnApply += vm_OnApply;
            }
        }

        private void vm_OnApply(object sender, EventArgs e)
        {
            // Setting DialogResult to true closes the dialog and makes ShowDialog return true to
            // its caller.
            DialogResult = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            DataContextChanged -= LoginPasswordAddEditContextChanged;
            // The login/password view model is shared by every opening of the dialog, so a
            // closed dialog stops listening to it.
            var vm = DataContext as ILoginPasswordAddEditVm;
            if (vm != null)
            {
                vm.OnApply -= vm_OnApply;
            }
            DataContext = null;
        }
    }
}
