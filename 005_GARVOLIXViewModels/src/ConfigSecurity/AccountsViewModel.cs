/*
 * Hosts two account tabs, roles and users, and reacts to a tab switch by showing the chosen tab's
 * header and initializing that tab's view model. Both child view models are set once in the
 * constructor through private setters, which raise change notifications so bound views pick them
 * up.
 */
using System.Linq.Expressions;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;
using GARVOLIX.ViewModels.Configs;

namespace GARVOLIX.ViewModels.ConfigSecurity
{
    public class AccountsViewModel : TabMain, IAccountsViewModel
    {
        private IRolesViewModel _rolesViewModel;
        private IUsersViewModel _usersViewModel;

        public IRolesViewModel RolesViewModel
        {
            get { return _rolesViewModel; }
            private set
            {
                _rolesViewModel = value;
                RaisePropertyChanged(() => RolesViewModel);
            }
        }

        public IUsersViewModel UsersViewModel
        {
            get { return _usersViewModel; }
            private set
            {
                _usersViewModel = value;
                RaisePropertyChanged(() => UsersViewModel);
            }
        }

        public AccountsViewModel(IRolesViewModel rolesViewModel, UsersViewModel usersViewModel)
        {
            RolesViewModel = rolesViewModel;
            UsersViewModel = usersViewModel;
        }

        /// <summary>
        /// Index 0 selects roles and 1 selects users; any other index changes neither the header
        /// nor any child view model. Initialization runs on every switch to a tab, not only the
        /// first one.
        /// </summary>
        protected override void SwitchTabPage(int index)
        {
            switch (index)
            {
                case 0:
                    SelectedTabItemHeader = RolesViewModel.Header;
                    RolesViewModel.Initialization();
                    break;
                case 1:
                    SelectedTabItemHeader = UsersViewModel.Header;
                    UsersViewModel.Initialization();
                    break;
            }
        }
    }
}
