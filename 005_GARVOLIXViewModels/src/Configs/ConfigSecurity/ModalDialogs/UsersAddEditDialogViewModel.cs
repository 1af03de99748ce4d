/*
 * Add/edit user dialog view model that holds no state and adds nothing to ViewModelBase.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigSecurity.ModalDialogs
{
    public sealed class UsersAddEditDialogViewModel : ViewModelBase 
    {
        public UsersAddEditDialogViewModel()
        {
        }

    }
}
