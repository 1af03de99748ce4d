using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.Autorization.Strategies;
using GARVOLIX.ViewModels.VmBase;
using GARVOLIX.ViewModels.VmBase.EventArgs;

namespace GARVOLIX.Controls.Autorization
{
    /// <summary>
    /// Login dialog of the operator: shows the login widget's current step through its view
    /// (AutorizationStates.xaml) and closes with the view model's result (true once a sign-in
    /// succeeded). The operator's start and the main window resolve it from the view model
    /// container and show it with ShowDialog.
    /// </summary>
    public class AutorizationWindow : GarvolixModalWindow
    {
        public AutorizationWindow(IAutorizationVm autorizationVm)
        {
            Title = GARVOLIX.Controls.Resources.UiCoreResource.AutorizationControl_Header;
            Width = 420;
            Height = 480;
            DataContext = autorizationVm;
            Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/GARVOLIX.Controls;component/src/Autorization/AutorizationStates.xaml", UriKind.Absolute)
            });
            // A password box has no bindable password: its text goes to the state it shows.
            AddHandler(PasswordBox.PasswordChangedEvent, new RoutedEventHandler(PasswordBox_PasswordChanged));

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

        private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = (PasswordBox)e.OriginalSource;
            var state = passwordBox.DataContext as IAutorizationBaseState;
            if (state != null)
            {
                state.Password = passwordBox.Password;
            }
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
