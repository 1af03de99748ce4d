using System;
using GARVOLIX.Client.Security;
using GARVOLIX.ViewModels.PopupWindow;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigSecurity;

namespace GARVOLIX.ViewModels.ConfigSecurity.Interfaces
{
    /// <summary>
    /// Top tab for accounts, made of the roles tab and the users tab.
    /// </summary>
    public interface IAccountsViewModel:ITabMain
    {
        IRolesViewModel RolesViewModel { get; }

        IUsersViewModel UsersViewModel { get; }

    }


    /// <summary>
    /// Всплывающее окно редактирования ролей
    /// </summary>
    public interface IRoleEditViewModel : IWindowModalModel<clRole,Guid>
    {
         /// <summary>
         /// Tree-to-tree transfer control used to give rights to the role.
         /// </summary>
         ViewModels.TwoTreeTransferingData.ITwoTreeTransferingDataVm TwoTreeTransferingDataVm{ get; }
         /// <summary>
         /// Raised when the edits to the role are applied, so the list owning it can refresh.
         /// </summary>
         event EventHandler OnApply;
    }

    /// <summary>
    /// Roles list keyed by Guid. It also supplies the header of its own tab.
    /// </summary>
    public interface IRolesViewModel:IWindowContentModel<clRole,Guid>, ITabHeader
    {
        /// <summary>
        /// Shared edit model used by the add and edit dialog for roles.
        /// </summary>
        IRoleEditViewModel RoleEditViewModel { get; }
        /// <summary>
        /// Loads the roles, and must be called before the list is used.
        /// </summary>
        void Initialization();
        
        /// <summary>
        /// Asks the view to show the add or edit window for a role.
        /// </summary>
        event EventHandler<RoleAddEditDialogShowEventArgs> OnRolesAddEditWindowShow;
    }

    /// <summary>
    /// ViewModel для работы с правами пользователя 
    /// </summary>
    public interface IUserEditViewModel :IWindowModalModel<clUser,Guid>, IDisposable
    {
        /// <summary>
        /// ViewModel контрола пересылки прав пользователей
        /// </summary>
       ViewModels.TwoTreeTransferingData.ITwoTreeTransferingDataVm RolesTransferingDataVm { get; }
       /// <summary>
        /// ViewModel контрола пересылки разрешений на каналы
       /// </summary>
       ViewModels.TwoTreeTransferingData.ITwoTreeTransferingDataVm ChannelsTransferingDataVm { get; }

       /// <summary>
       /// Свойство для указания имени входа пользователя
       /// </summary>
       string Login { get; }
       /// <summary>
       /// Свойство для отображения пароля пользователя
       /// </summary>
       string Password { get;  }

       /// <summary>
       /// Свойство отображения комментария
       /// </summary>
       string Comment { get; }
       /// <summary>
       /// Свойство отображения настроек показа пароля 
       /// </summary>
       bool IsWatchPassword { get;}

       /// <summary>
       /// Whether a new password was entered and should be applied. The name suggests this, so
       /// check the setter that uses it.
       /// </summary>
       bool IsCheckedPassword { get; set; }

        /// <summary>
        /// Read-only. Set for the administrator account, which the editor may treat in its own way.
        /// </summary>
        bool IsAdminUser { get; }
        /// <summary>
        /// Raised when the edits to the user are applied.
        /// </summary>
        event EventHandler OnApply;
    }

    /// <summary>
    /// ViewModel для работы с правами пользователей по умолчанию
    /// </summary>
    public interface IUsersViewModel:ITabHeader
    {

        /// <summary>
        /// Loads the users, and must be called before the tab is shown.
        /// </summary>
        void Initialization();

        /// <summary>
        /// Событие показа окна добавления редактирования пользователя
        /// </summary>
        event EventHandler<UserAddEditDialogShowEventArgs> OnUsersAddEditWindowShow;
    }
}
