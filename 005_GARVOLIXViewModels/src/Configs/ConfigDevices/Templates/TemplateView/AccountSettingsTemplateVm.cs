using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView
{
    /// <summary>
    /// Account template: creates a device user or changes a user's password, as its action value
    /// ("CREATE" or "UPDATE") says.
    /// </summary>
    public class AccountSettingsTemplateVm : GroupTemplateVm, IAccountSettingsTemplateVm
    {
        private const string CreateAction = "CREATE";
        private const string UpdateAction = "UPDATE";

        private readonly clSettingValue _action;
        private readonly clSettingValue _username;
        private readonly clSettingValue _oldPassword;
        private readonly clSettingValue _newPassword;
        private readonly clSettingValue _userList;

        public AccountSettingsTemplateVm(clGroupTemplate template, bool forEdit, bool forCreate)
            : base(template, forEdit, forCreate)
        {
            _action = GetValueByAbbrv("ACCOUNT_ACTION");
            _username = GetValueByAbbrv("ACCOUNT_USERNAME");
            _oldPassword = GetValueByAbbrv("ACCOUNT_OLD_PASSWORD");
            _newPassword = GetValueByAbbrv("ACCOUNT_NEW_PASSWORD");
            _userList = GetValueByAbbrv("ACCOUNT_USERLIST");
        }

        public bool IsCreating
        {
            get { return _action.Value == CreateAction; }
            set { SetValue(_action, value ? CreateAction : UpdateAction, "IsCreating"); }
        }

        public string Username
        {
            get { return _username.Value; }
            set { SetValue(_username, value, "Username"); }
        }

        public string OldPassword
        {
            get { return _oldPassword.Value; }
            set { SetValue(_oldPassword, value, "OldPassword"); }
        }

        public string NewPassword
        {
            get { return _newPassword.Value; }
            set { SetValue(_newPassword, value, "NewPassword"); }
        }

        /// <summary>
        /// The users a device reported, as read with its current settings.
        /// </summary>
        public string UserList
        {
            get { return _userList.Value; }
        }

        public bool IsShowUserList
        {
            get { return !string.IsNullOrEmpty(UserList); }
        }

        /// <summary>
        /// A value the template did not hold yet joins it when first set, so it is saved.
        /// </summary>
        private void SetValue(clSettingValue settingValue, string value, string propertyName)
        {
            settingValue.Value = value;
            if (!Values.Contains(settingValue))
            {
                Values.Add(settingValue);
            }
            RaisePropertyChanged(propertyName);
            RaisePropertyChanged("CanCreate");
        }
    }
}
