using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig.GroupTemplateView
{
    /// <summary>
    /// Editor of a device group's account template: the user to create or change, its old and new
    /// password, and the devices' user list when the view model shows it. The template view
    /// control hosts it over the template's view model, like the other template editors.
    /// </summary>
    public class AccountSettingsViewControl : UserControl, ITemplateViewControl
    {
        private readonly PasswordBox _oldPassword = new PasswordBox();
        private readonly PasswordBox _newPassword = new PasswordBox();

        public AccountSettingsViewControl()
        {
            var panel = new StackPanel();

            var isCreating = new CheckBox();
            isCreating.SetBinding(ToggleButtonIsCheckedProperty, new Binding("IsCreating"));
            panel.Children.Add(isCreating);

            var username = new TextBox();
            username.SetBinding(TextBox.TextProperty, new Binding("Username") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            panel.Children.Add(username);

            // Password boxes don't bind: their text goes to the view model as it is typed.
            _oldPassword.PasswordChanged += (s, e) => WithViewModel(vm => vm.OldPassword = _oldPassword.Password);
            _newPassword.PasswordChanged += (s, e) => WithViewModel(vm => vm.NewPassword = _newPassword.Password);
            panel.Children.Add(_oldPassword);
            panel.Children.Add(_newPassword);

            var userList = new TextBlock { TextWrapping = TextWrapping.Wrap };
            userList.SetBinding(TextBlock.TextProperty, new Binding("UserList"));
            userList.SetBinding(VisibilityProperty, new Binding("IsShowUserList") { Converter = new BooleanToVisibilityConverter() });
            panel.Children.Add(userList);

            Content = panel;
        }

        private static DependencyProperty ToggleButtonIsCheckedProperty
        {
            get { return System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty; }
        }

        public UserControl ThisControl
        {
            get { return this; }
        }

        private void WithViewModel(System.Action<IAccountSettingsTemplateVm> action)
        {
            var vm = DataContext as IAccountSettingsTemplateVm;
            if (vm != null)
            {
                action(vm);
            }
        }
    }
}
