/*
 * Closes this dialog with a true result when its IRoleEditViewModel raises OnApply, subscribing
 * whenever DataContext changes to such a view model. On close it detaches the DataContextChanged
 * handler and clears DataContext.
 */
using System;
using System.Windows;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;

namespace GARVOLIX.Controls.Configs.ConfigSecurity.ModalDialogs
{
    public partial class RolesAddEditDialog
    {
        public RolesAddEditDialog()
        {
            InitializeComponent();
            DataContextChanged += RolesAddEditContextChanged;
        }

        private void RolesAddEditContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = (e.NewValue) as IRoleEditViewModel;

            if (vm != null)
            {
                vm.OnApply += vm_OnApply;
            }
        }

        private void vm_OnApply(object sender, EventArgs e)
        {
            // Setting DialogResult closes the dialog; ShowDialog then returns true to the code
            // that opened it.
            DialogResult = true;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            DataContextChanged -= RolesAddEditContextChanged;
            DataContext = null;
        }
    }
}
