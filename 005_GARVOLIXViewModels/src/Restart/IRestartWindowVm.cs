using System;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Restart
{
    /// <summary>
    /// Интерфейс модели окна перезапуска приложения.
    /// </summary>
    public interface IRestartWindowVm
    {
        /// <summary>
        /// Сообщение перезапуска.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Команда закрытия.
        /// </summary>
        DelegateCommand CloseCommand { get; }

        /// <summary>
        /// Команда перезапуска.
        /// </summary>
        DelegateCommand RestartCommand { get; }

        /// <summary>
        /// Инициализация таймера.
        /// </summary>
        void InitializationTimer();

        /// <summary>
        /// Событие закрытия окна перезапуска.
        /// </summary>
        event EventHandler<RestartWindowCloseEventArgs> OnClose;
    }
}
