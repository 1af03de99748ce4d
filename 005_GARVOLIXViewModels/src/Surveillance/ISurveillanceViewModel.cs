using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// View model for the live-view grid: cells, layout scheme, saved layouts and commands across
    /// cells.
    /// </summary>
    public interface ISurveillanceViewModel : IDisposable
    {
        #region Commands

        /// <summary>
        /// Открыть дерево локального архива
        /// </summary>
        DelegateCommand LocalArchiveSystemCommand { get; }
        
        /// <summary>
        /// Сохранить конфигурацию
        /// </summary>
        DelegateCommand SaveSurveillanceCommand { get; }

        /// <summary>
        /// Сохранить как конфигурацию
        /// </summary>
        DelegateCommand SaveAsSurveillanceCommand { get; }

        /// <summary>
        /// Удалить конфигурацию
        /// </summary>
        DelegateCommand RemoveSurveillanceCommand { get; }
        
        /// <summary>
        /// Закрыть выбранную ячейку
        /// </summary>
        DelegateCommand CloseSelectedCellCommand { get; }

        /// <summary>
        /// Переподключить ячейку
        /// </summary>
        DelegateCommand ReconnectCellCommand { get; }

        /// <summary>
        /// Закрыть все ячейки
        /// </summary>
        DelegateCommand CloseAllCellsCommand { get; }

        /// <summary>
        ///  Сохранять формат/конфигурацию наблюдения с этим сочетанием сервера и ячеек 5х5
        /// </summary>
        bool IsSaveSurveillanceCommandHiddenForever { get; set; }

        /// <summary>
        ///  Сохранять формат/конфигурацию наблюдения с этим сочетанием сервера и ячеек 5х5 как
        /// </summary>
        bool IsSaveAsSurveillanceCommandHiddenForever { get; set; }

        /// <summary>
        ///  Удалить сохраненную конфигурацию наблюдения
        /// </summary>
        bool IsRemoveSurveillanceCommandHiddenForever { get; set; }

        /// <summary>
        /// Остановить воспроизведение всех архивов на активных ячейках. 
        /// </summary>
        DelegateCommand StopPlaybackCommand { get; }

        /// <summary>
        /// Остановить запись на всех ячейках
        /// </summary>
        DelegateCommand StopRecordAllCellsCommand { get; }


        /// <summary>
        /// Выбрать основной, доп, ||доп, мобайл.
        /// </summary>
        DelegateCommand<MarshalStreamTypes> SelectStreamCommand { get; }
        #endregion

        #region Props

        /// <summary>
        /// True while a layout is loading; commands on the grid should wait for it to finish.
        /// </summary>
        bool IsLoading { get; set; }

        /// <summary>
        /// Текущая конфигурация наблюдения
        /// </summary>
        clSurvGrid Surveillance { get; }

        /// <summary>
        /// Макет ячеек
        /// </summary>
        clGridScheme Scheme { get; }

        ISavedGridsListBoxVm SavedGridsListBoxVm { get; }

        bool IsPtzTabEnabled { get; }

        /// <summary>
        /// Main is the ordinary view; Alarm is the view opened for events.
        /// </summary>
        SurveillanceType SurveillanceType { get; set; }

        bool IsWindowControlAvailable { get; }

        bool IsSurveillanceEditAvailable { get; }

        bool IsLocalArchiveAvailable { get; }

        bool IsOpenAsEvent { get; set; }

        #endregion

        #region Methods
        
        void Initialization();
        /// <summary>
        /// Loads a saved layout; isCopyChannels fills its cells and isReload marks a reload of the
        /// same layout.
        /// </summary>
        void Initialization(clSurvGrid grid, bool isCopyChannels = true, bool isReload = false);

        /// <summary>
        /// Проверка и смена схемы
        /// </summary>
        /// <param name="isCheckFullCells"></param>
        void CheckAndChangeNextSheme(bool isCheckFullCells = true, int position = -1);

        /// <summary>
        /// Добавить канал
        /// </summary>
        /// <param name="channel"></param>
        /// <returns>Возвращает ячейку</returns>
        ISurvCellViewModel AddChannel(clChannel channel, int position = -1, MarshalStreamTypes? streamType = null, bool keepAspectRatio = false, bool isManualRecorded = false);

        /// <summary>
        /// Raises SurvViewModelCloseEvent so the host can close the view.
        /// </summary>
        void RaiseSurvViewModelCloseEvent();

        void RequestCellCollapse();

        clConfigServer GetMainServer();

        /// <summary>
        /// A position of -1 means search from the start; the result is the first empty cell.
        /// </summary>
        int GetFirstFreePosition(int position = -1);
        
        /// <summary>
        /// Sets up a layout of one cell.
        /// </summary>
        void InitializationOneCell();

        /// <summary>
        /// Tells whether a channel can be added without changing the scheme.
        /// </summary>
        bool HasEmptyCell();

        void RemoveSurveillanceCell(ISurvCellViewModel viewModel);

        /// <summary>
        /// Updates IsPtzTabEnabled for the selected cell.
        /// </summary>
        void CheckPtzEnabled();



        void SetKeepAspectRatio(bool keepAspectRatio);

        /// <summary>
        /// Добавить список каналов
        /// </summary>
        /// <param name="channels"></param>
        /// <param name="position"></param>
        void AddChannels(List<clChannel> channels, int position = -1);
        
        /// <summary>
        /// Инициализация разрешения на операции с конфигурацией наблюдения
        /// </summary>
        void InitializationSecurityOperations();

        /// <summary>
        /// Raises GetWindowStateEvent and returns the args as the handler filled them.
        /// </summary>
        WindowStateEventArgs RaiseGetWindowStateEvent();

		/// <summary>
		/// True once the visible layout differs from the one loaded, so saving is offered.
		/// </summary>
		bool IsVisibleGridChanged { get; }
		
		#endregion

		#region Events

		event EventHandler SurvViewModelCloseEvent;

		event EventHandler CellCollapseRequested;

        /// <summary>
        /// Событие изменения конфигурации наблюдения
        /// </summary>
		event EventHandler<SurveillanceChangedEventArgs> SurveillanceChanged;

        /// <summary>
        /// Событие отключение кнопки максимизации/нормализации
        /// </summary>
        event EventHandler<EventArgs> DisableMaximizeButtonEvent;

        /// <summary>
        /// Событие открытия окна плеера
        /// </summary>
        event EventHandler<PlayerOpenWindowEventArgs> OnPlayerOpenWindowEvent;

        event EventHandler<WindowStateEventArgs> GetWindowStateEvent;

        #endregion

        #region Props

        #region Data
        /// <summary>
        /// Whether the device tree panel is open beside the grid.
        /// </summary>
        bool IsDeviceTreeOpen { get; }

        /// <summary>
        /// Коллекция ячеек
        /// </summary>
        AsyncObservableCollection<ISurvCellViewModel> CellViewModelCollection { get; }

        /// <summary>
        /// Выделенная ячейка ViewModel
        /// </summary>
        ISurvCellViewModel SelectedSurvCellViewModel { get; set; }

        /// <summary>
        /// Отображается ли в данный момент вкладка SurveillaneConfig
        /// </summary>
        bool IsSurveillanceTabSelected { get; set; }

        /// <summary>
        /// Можно ли перемещать ячейки mouse drag
        /// </summary>
        bool IsSurveillanceCellDragEnabled { get; }
        #endregion

        /// <summary>
        /// Adds and removes cells in CellViewModelCollection, apart from closing their streams.
        /// </summary>
        void AddSurveillanceCell(ISurvCellViewModel viewModel);

        void RemoveCell(ISurvCellViewModel viewModel);

        /// <summary>
        /// Rebuilds the grid from the current layout.
        /// </summary>
        void RefreshSurveillance();

		#endregion
    }

    public enum SurveillanceType
    {
        Main,
        Alarm
    }
}
