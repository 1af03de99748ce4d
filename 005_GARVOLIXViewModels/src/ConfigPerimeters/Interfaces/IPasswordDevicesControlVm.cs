using System;
using System.Collections.ObjectModel;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.ConfigPerimeters;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters;

namespace GARVOLIX.ViewModels.ConfigPerimeters.Interfaces
{
    /// <summary>
    /// View model of the tab holding the logins and passwords used to connect to devices.
    /// </summary>
    public interface IPasswordDevicesControlVm : ITabHeader
    {
        /// <summary>
        /// Возвращает список логинов и паролей с устройств 
        /// </summary>
        ObservableCollection<clDevicePassword> DefaultPasswordCollection{ get; }

        /// <summary>
        /// Set whenever the password grid holds edits, and cleared by the implementation once they
        /// are handled.
        /// </summary>
        bool IsPasswordGridModified { get; set; }

        /// <summary>
        /// Метод инициализации
        /// </summary>
        void Initialization(GARVOLIX.ViewModels.ListServers.IListServersControlVm listServersControl);

        /// <summary>
        /// Raised so the view can open the add or edit dialog for a login and password. The view
        /// model does not create that window itself.
        /// </summary>
        event EventHandler<LoginPasswordAddEditDialogShowEventArgs> OnLoginPasswordAddWindowShow;

        /// <summary>
        /// загрузка логин паролей
        /// </summary>
        void LoadPasswords();

        /// <summary>
        /// Проверяет существует ли в базе логина и пароль
        /// </summary>
        /// <param name="login">логин</param>
        /// <param name="password">пароль</param>
        /// <returns>сушествует ли в базе логин и пароль</returns>
        bool LoginAndPasswordVerification(String login, String password);

      

    }
}
