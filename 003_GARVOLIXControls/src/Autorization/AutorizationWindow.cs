using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.VmBase;
using GARVOLIX.ViewModels.VmBase.EventArgs;

namespace GARVOLIX.Controls.Autorization
{
    /// <summary>
    /// Login dialog of the operator: shows the login widget's current step and closes with the
    /// view model's result (true once a sign-in succeeded). The main window resolves it from the
    /// view model container and shows it with ShowDialog.
    /// </summary>
    public class AutorizationWindow : GarvolixModalWindow
    {
        public AutorizationWindow(IAutorizationVm autorizationVm)
        {
            Title = GARVOLIX.Controls.Resources.UiCoreResource.AutorizationControl_Header;
            Width = 420;
            Height = 320;
            DataContext = autorizationVm;

            var content = new ContentControl();
            content.SetBinding(ContentControl.ContentProperty, new Binding("Widget.CurrentState"));
            Content = content;

            var dialogViewModel = autorizationVm as IDialogViewModel;
            if (dialogViewModel != null)
            {
                dialogViewModel.CloseWindow += DialogViewModel_CloseWindow;
            }
            Closed += (s, e) =>
            {
                if (dialogViewModel != null)
                {
                    dialogViewModel.CloseWindow -= DialogViewModel_CloseWindow;
                }
            };
        }

        private void DialogViewModel_CloseWindow(object sender, DialogResultCloseEventArgs e)
        {
            // DialogResult can be set only while the window is shown as a dialog.
            if (IsDialog())
            {
                DialogResult = e.IsOk;
            }
            else
            {
                Close();
            }
        }
    }
}
