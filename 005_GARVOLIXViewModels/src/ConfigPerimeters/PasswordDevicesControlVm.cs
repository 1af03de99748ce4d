using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.ListServers;

namespace GARVOLIX.ViewModels.ConfigPerimeters
{
    /// <summary>
    /// The default login/password pairs the device search tries on found devices: loaded from the
    /// server, added through the login/password dialog and saved back as one list.
    /// </summary>
    public class PasswordDevicesControlVm : ViewModelBase, IPasswordDevicesControlVm
    {
        private readonly ObservableCollection<clDevicePassword> _defaultPasswordCollection = new ObservableCollection<clDevicePassword>();
        private IListServersControlVm _listServersControl;
        private bool _isPasswordGridModified;
        private DelegateCommand _addCommand;
        private DelegateCommand _saveCommand;

        public string Header
        {
            get { return Resources.AppMenuItemListVm_AddDeviceVm_Passwords; }
        }

        public ObservableCollection<clDevicePassword> DefaultPasswordCollection
        {
            get { return _defaultPasswordCollection; }
        }

        /// <summary>
        /// Set when the list differs from what the server holds; the view sets it too when a row is edited.
        /// </summary>
        public bool IsPasswordGridModified
        {
            get { return _isPasswordGridModified; }
            set
            {
                _isPasswordGridModified = value;
                RaisePropertyChanged(() => IsPasswordGridModified);
            }
        }

        public event EventHandler<LoginPasswordAddEditDialogShowEventArgs> OnLoginPasswordAddWindowShow;

        /// <summary>
        /// Opens the login/password dialog; a pair it applies is added to the list.
        /// </summary>
        public DelegateCommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal)); }
        }

        public DelegateCommand SaveCommand
        {
            get { return _saveCommand ?? (_saveCommand = new DelegateCommand(SaveInternal, () => IsPasswordGridModified)); }
        }

        public void Initialization(IListServersControlVm listServersControl)
        {
            _listServersControl = listServersControl;
            LoadPasswords();
        }

        public void LoadPasswords()
        {
            DefaultPasswordCollection.Clear();
            foreach (var password in clDevicePassword.GetAll())
            {
                DefaultPasswordCollection.Add(password);
            }

            IsPasswordGridModified = false;
        }

        /// <summary>
        /// True when the pair may be added: it is not in the list yet (compared as the server does,
        /// ordinal and case-sensitive).
        /// </summary>
        public bool LoginAndPasswordVerification(string login, string password)
        {
            return !DefaultPasswordCollection.Any(p => string.Equals(p.Login, login ?? string.Empty) &&
                                                      string.Equals(p.Password, password ?? string.Empty));
        }

        private void AddInternal()
        {
            var windowVm = IoCServiceViewModels.Instance.Get<ILoginPasswordAddEditVm>();
            windowVm.Login = string.Empty;
            windowVm.Password = string.Empty;
            windowVm.OnApply -= LoginPasswordAddEditVm_OnApply;
            windowVm.OnApply += LoginPasswordAddEditVm_OnApply;

            var handler = OnLoginPasswordAddWindowShow;
            if (handler != null)
            {
                handler(this, new LoginPasswordAddEditDialogShowEventArgs(windowVm));
            }
        }

        private void LoginPasswordAddEditVm_OnApply(object sender, EventArgs e)
        {
            var windowVm = (ILoginPasswordAddEditVm)sender;
            if (!LoginAndPasswordVerification(windowVm.Login, windowVm.Password))
            {
                return;
            }

            DefaultPasswordCollection.Insert(0, new clDevicePassword(_listServersControl.SelectedServer)
                                                    {
                                                        IsCreated = true,
                                                        Guid = Guid.NewGuid(),
                                                        Login = windowVm.Login,
                                                        Password = windowVm.Password
                                                    });
            IsPasswordGridModified = true;
        }

        private void SaveInternal()
        {
            clDevicePassword.Save(DefaultPasswordCollection.ToList());
            LoadPasswords();
        }
    }
}
