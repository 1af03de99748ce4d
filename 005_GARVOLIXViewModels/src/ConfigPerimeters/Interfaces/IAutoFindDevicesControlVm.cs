using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Dialogs.AddingDevices;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.ViewModels.ConfigPerimeters.Interfaces
{
	/// <summary>
	///     VM перимтера - контрола AutoFindDevices
	/// </summary>
	public interface IAutoFindDevicesControlVm : ITabHeader
	{
		#region Properties

        // Устройства выбранные из поиска
		ObservableCollection
			<IDeviceInfoVm>
			SelectedAutoSearchItems { get; set; }

		/// <summary>
		/// The device that is currently highlighted in the search results.
		/// </summary>
		IDeviceInfoVm SelectedDeviceViewModel { get; set; }
		/// <summary>
		///     Взаимодействие команды выбранных выбора устройств
		/// </summary>
		bool IsAddCommandStarted { get; set; }
		/// <summary>
		///     Первый поиск?
		/// </summary>
		bool IsFirstSearch { get; set; }
		/// <summary>
		///     Находится в состоянии поиска?
		/// </summary>
		bool IsSearchStarted { get; set; }
		/// <summary>
		///     Кол-во новых устройств
		/// </summary>
		int NewDeviceCount { get; set; }
		/// <summary>
		///     Кол-во устройств в перимтере
		/// </summary>
		int DeviceInPerimeterSearchResult { get; }
		/// <summary>
		///     Результат поиска устройств
		/// </summary>
		ObservableCollection
			<IDeviceInfoVm>
			DeviceSearchResult { get; set; }

		#endregion

		#region Commands
        /// <summary>
        /// Удаление устройств
        /// </summary>
        AsyncProgressCommand RemoveDeviceCommand { get; }
		/// <summary>
		///     Команда запуска поиска
		/// </summary>
		DelegateCommand StartSearchCommand { get; }
		/// <summary>
		///     Команда остановки поиска
		/// </summary>
		DelegateCommand StopSearchCommand { get; }
		/// <summary>
		///     Команда добавления найденного через auto search устройства
		/// </summary>
		DelegateCommand AddSelectedDeviceCommand { get; }
		/// <summary>
		///     Команда отмена добавления найденного через auto search устройства
		/// </summary>
		DelegateCommand CancelAddSelectedDevicesCommand { get; }
		/// <summary>
		///     Команда скопировать способ получения видео для всех устройств с таким же ip
		/// </summary>
		DelegateCommand CopyWayGetVideoAllDevices { get; }
		/// <summary>
		///     Команда скопировать способ получения видео в ячейках с заданными фильтрами
		/// </summary>
		DelegateCommand CopyWayGetVideoWithFilters { get; }

		#endregion
        /// <summary>
        /// count sets how much work the progress shows; a null interval leaves the timing to the
        /// implementation.
        /// </summary>
        void StartAddDeviceLongWork(int count, TimeSpan? interval = null);

        /// <summary>
        /// Ends the progress that StartAddDeviceLongWork began.
        /// </summary>
        void StopAddDeviceLongWork();

        /// <summary>
        /// Starts adding the given devices; its end is reported through OnAddingDevicesFinished.
        /// </summary>
        void BeginAddingDevices(IEnumerable<AddingDevice> addingDevices);

        /// <summary>
        /// Lets other code raise OnAddingDevicesFinished.
        /// </summary>
        void RaiseOnAddingDevicesFinished();

        #region Init
        /// <summary>
        ///     Инициализация VM
        /// </summary>
        /// <param name="listServersControl"></param>
        /// <param name="treeViewControl"></param>
        /// <param name="manualFindDeviceControl"></param>
        /// <param name="passwordDevicesControlVm"></param>
        void Initialization(IListServersControlVm listServersControl,
			ITreeViewControlVm treeViewControl,
			IManualFindDeviceControlVm manualFindDeviceControl,
			IPasswordDevicesControlVm passwordDevicesControlVm
			);

		/// <summary>
		///     Заполнить 
		/// </summary>
		void FillManualAddParameters();
		/// <summary>
		///     Обновить состояние устройств
		/// </summary>
		void UpdateDeviceStatuses();

		#endregion

		#region Events
		/// <summary>
		///     На изменеение кол-ва устройств в сервере
		/// </summary>
		event EventHandler OnDeviceCountChanged;

        /// <summary>
        /// Carries the result of adding the devices.
        /// </summary>
        event EventHandler<AddingDeviceEventArgs> OnAddingDevicesFinished;

        /// <summary>
        /// Raised when the window for adding devices closes.
        /// </summary>
        event EventHandler OnClosingAddingDevicesWindow;

        /// <summary>
        /// Reports the devices that could not be removed so a dialog can list them.
        /// </summary>
        event EventHandler<FailedRemovingDevicesDialogEventArgs> OnFailRemoveDevices;

        #endregion

        #region Properties
        /// <summary>
        /// Кол-во сервером, после фильтрации доступных для добавления в выбранный перимтер устройств
        /// (которые еще не добавлены в перимтер)
        /// </summary>
        IListServersControlVm ListServersAutoFindDevicesControl { get; }
        /// <summary>
		/// Cделать устройства из 
		/// </summary>
		/// <param name="toChannels"></param>
		void SaveVisibleRow(List<IDeviceInfoVm> toChannels);

		/// <summary>
		/// Filters the search by protocol; each flag can be set on its own.
		/// </summary>
		bool UseSdkProtocol { get; set; }
		bool UseOnvifProtocol { get; set; }
		#endregion
    }
}
