using System;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using GARVOLIX.ViewModels.TreeViewControl.ConcreteViewModels;

namespace GARVOLIX.ViewModels.Surveillance.Online
{
    /// <summary>
    /// Интерфейс окна просмотра.
    /// </summary>
    public interface ISurveillanceOnlineVm : ISurveillanceVm<ISurveillanceOnlinePanelController>, IDisposable
    {
        /// <summary>
        /// Вьмодель списки конфигураций.
        /// </summary>
        ISavedGridsListBoxVm SavedGridsListBoxVm { get; }

        /// <summary>
        /// Открыто.
        /// </summary>
        bool IsDeviceTreeOpen { get; }

        /// <summary>
        /// Вьюмодель дерева устройств.
        /// </summary>
        TreePerimeterVm DeviceTree { get; }

        /// <summary>
        /// Событие получения состояния окна.
        /// </summary>
        event EventHandler<WindowStateEventArgs> GetWindowStateEvent;

        /// <summary>
        /// Инициализация пользователя.
        /// </summary>
        void InitializeUser();

        /// <summary>
        /// Прилетает событие получения состояния окна
        /// </summary>
        WindowStateEventArgs RaiseGetWindowStateEvent();
    }
}
