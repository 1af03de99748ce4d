using System;

namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces
{
    /// <summary>
    /// Вью-модель окна Add/Edit логина и пароля.
    /// </summary>
    public interface ILoginPasswordAddEditVm
    {
        /// <summary>
        /// Логин.
        /// </summary>
        string Login { get; set; }

        /// <summary>
        /// Пароль.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Событие "Применить"
        /// </summary>
        event EventHandler OnApply;
    }
}
