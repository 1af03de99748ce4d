using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
using GARVOLIX.ViewModels.ArchivePlayer;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.Restart;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Интерфейс модели главного окна.
    /// </summary>
    public interface IMainWindowViewModel
    {
        /// <summary>
        /// Имя пользователя.
        /// </summary>
        string CurrentUsername { get; }

        /// <summary>
        /// Доступны настройки.
        /// </summary>
        bool IsSettingsAvailable { get; }

        /// <summary>
        /// Доступно управление окном.
        /// </summary>
        bool IsWindowControlAvailable { get; }

        /// <summary>
        /// Доступно редактирование конфигураций.
        /// </summary>
        bool IsSurveillanceEditAvailable { get; }

        /// <summary>
        /// Доступен просмотр видео.
        /// </summary>
        bool IsOnlineAvailable { get; }

        /// <summary>
        /// Доступен просмотр счурнала событий.
        /// </summary>
        bool IsSystemLogAvailable { get; }

        /// <summary>
        /// Доступен архив.
        /// </summary>
        bool IsArchiveAvailable { get; }

        /// <summary>
        /// Проверен вид настроек.
        /// </summary>
        bool IsCheckedAppSettingsView { get; }

        /// <summary>
        /// Вьюмодель окна просмотра.
        /// </summary>
        ISurveillanceOnlineVm SurveillanceVm { get; }

        /// <summary>
        /// Вьюмодель окна настроек.
        /// </summary>
        IAppSettingsViewModel AppSettingsViewModel { get; }

        /// <summary>
        /// Сервис блокировки.
        /// </summary>
        IBlockService BlockService { get; }

        /// <summary>
        /// Вьюмодель просмотра архива.
        /// </summary>
        IArchiveVm ArchiveVm { get; }

        /// <summary>
        /// Вьюмодель контрола у текущего пользователя.
        /// </summary>
        ICurrentUserControlVm CurrentUserControlVm { get; }

        /// <summary>
        /// Метод инициализации.
        /// </summary>
        void Initialization();

        /// <summary>
        /// Событие открытия окна плеера.
        /// </summary>
        event EventHandler<PlayerOpenWindowEventArgs> OnPlayerOpenWindowEvent;

        /// <summary>
        /// Событие активации окна.
        /// </summary>
        event EventHandler ActivateOnEvent;

        /// <summary>
        /// Событие удаления пользователя.
        /// </summary>
        event EventHandler OnUserRemove;

        /// <summary>
        /// Событие изменения пользователя.
        /// </summary>
        event EventHandler OnUserChanged;

        /// <summary>
        /// Событие блокировки.
        /// </summary>
        event EventHandler OnBlocking;

        /// <summary>
        /// Событие перезапуска программы.
        /// </summary>
        event EventHandler<RestartWindowCloseEventArgs> OnRestartApplication;

        /// <summary>
        /// Обработчик закрытия окна.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы.</param>
        void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e);

        /// <summary>
        /// Закрыть.
        /// </summary>
        void Close();

        /// <summary>
        /// Активация окна на событие.
        /// </summary>
        void ActivateWindowOnEvent();

        /// <summary>
        /// Событие обновления окна.
        /// </summary>
        event EventHandler<SurveillanceWindowEventArgs> OnWindowRefresh;

        /// <summary>
        /// Событие открытия окна конфигурации "Архив".
        /// </summary>
        event EventHandler OnOpenPlayerWindow;

        /// <summary>
        /// Событие открытия окна конфигурации "Настройки".
        /// </summary>
        event EventHandler OnOpenSettingsWindow;

        /// <summary>
        /// Сохранить открытые окна.
        /// </summary>
        /// <param name="left">Ширина левой границы окна.</param>
        /// <param name="top">Ширина верхней границы окна.</param>
        /// <param name="width">Ширина окна.</param>
        /// <param name="height">Высота окна.</param>
        /// <param name="windowState">Состояние окна.</param>
        /// <param name="monitorNumber">Номер монитора, на котором расположено окно.</param>
        List<clWindowProperties> GetOpenedWindowsProperties(double left, double top, double width, double height, System.Windows.WindowState windowState, int monitorNumber);

        /// <summary>
        /// Команда сменить пользователя.
        /// </summary>
        DelegateCommand ChangeUserCommand { get; }

        /// <summary>
        /// Команда блокировка.
        /// </summary>
        DelegateCommand BlockCommand { get; }
    }
}
