using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.SystemLog.Interfaces
{
    /// <summary>
    /// Интерфейс настроек журнала событий сессии.
    /// </summary>
    public interface ISessionLogSettingVm : ISystemLogSettingVm
    {
        /// <summary>
        /// Дерево фильтра.
        /// </summary>
        List<ICheckableItemVm> FilterTree { get; }

        /// <summary>
        /// Команда "Применить".
        /// </summary>
        DelegateCommand ApplyCommand { get; }

        /// <summary>
        /// Событие "Применить"
        /// </summary>
        event EventHandler OnApply;
    }
}
