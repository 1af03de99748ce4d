using System.Collections.ObjectModel;
using GARVOLIX.Client.SystemLogs;

namespace GARVOLIX.ViewModels.SystemLog.Interfaces
{
    /// <summary>
    /// Интерфейс вью модели журнала событий сессии.
    /// </summary>
    public interface ISessionLogVm
    {
        /// <summary>
        /// Вью модель настроек.
        /// </summary>
        ISessionLogSettingVm SessionLogSettingVm { get; }

        /// <summary>
        /// Список событий.
        /// </summary>
        ObservableCollection<clSystemLogView> Events { get; }

        /// <summary>
        /// Инициализация ViewModel.
        /// </summary>
        void Initialization();
    }
}
