using System;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigSecurity
{

    
    /// <summary>
    /// Аргументы события показа диалога редактирования роли
    /// </summary>
    public class RoleAddEditDialogShowEventArgs : EventArgs
    {
        #region Свойства

        private IRoleEditViewModel _windowVm;

        /// <summary>
        /// Получает модель данных окна добавления/редактирования роли
        /// </summary>
        public IRoleEditViewModel WindowVm
        {
            get { return _windowVm; }
            // The setter is private, so WindowVm stays as it was given to the constructor.
            private set { _windowVm = value; }
        }


        #endregion



        /// <summary>
        /// Stores the view model of the role being added or edited, so the handler that shows the
        /// dialog receives it with the event.
        /// </summary>
        public RoleAddEditDialogShowEventArgs(IRoleEditViewModel windowVm)
        {
            WindowVm = windowVm;
        }

    }
}
