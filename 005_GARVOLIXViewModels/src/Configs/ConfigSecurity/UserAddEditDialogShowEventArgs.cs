using System;
using GARVOLIX.ViewModels.ConfigSecurity.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigSecurity
{
    /// <summary>
    /// Класс параметров событий окна User и schedule edit
    /// </summary>
    public class UserAddEditDialogShowEventArgs : EventArgs
    {
        /// <summary>
        /// ViewModel окна 
        /// </summary>
        public IUserEditViewModel WindowVm { get; private set; }

        /// <summary>
        /// Конструктор аргументов события
        /// </summary>
        /// <param name="windowVm">ViewModel окна </param>
        public UserAddEditDialogShowEventArgs(IUserEditViewModel windowVm)
        {
            // Set only here. The property has a private setter, so handlers get a fixed view
            // model.
            WindowVm = windowVm;
        }
    }
}
