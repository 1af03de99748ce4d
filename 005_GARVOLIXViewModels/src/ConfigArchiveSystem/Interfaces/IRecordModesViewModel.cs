/*
 * Declares the record modes tab view model. It holds the device collection and its selection, one
 * IRecordModeChannelViewModel per channel with a selected row, and the available schedules.
 * Initialization takes the server list view model, Refresh reloads, and PerimeterChanged passes a
 * device's perimeter state in. Commands apply the changes asynchronously and copy settings, packet
 * size or recording stream type from one row to selected, all or filtered channels.
 * OnChannelsSelectDialogShow is an event carrying ChannelsSelectDialogEventArgs for the channel
 * selection dialog.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.ViewModels.ConfigArchiveSystem.RecordModesArchiveDialogs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces
{
	public interface IRecordModesViewModel
	{
		#region Props

		AsyncObservableCollection<clDevice> DeviceCollection { get; }

		AsyncObservableCollection<clDevice> SelectedItems { get; set; }

		IRecordModeChannelViewModel SelectedChannelViewModel { get; set; }

		AsyncObservableCollection<IRecordModeChannelViewModel> ChannelsCollection { get; set; }

		AsyncObservableCollection<clSchedule> Schedules { get; }

		bool AnySchedules { get; }

		bool IsLoading { get; }

		#endregion

		#region Commands

		AsyncProgressCommand ApplyCommand { get; }

		/// <summary>
		/// Применение параметров ко всем выделенным каналам
		/// </summary>
		DelegateCommand CopySelectedChannelsCommand { get; }

		/// <summary>
		/// Применение параметров ко всем каналам
		/// </summary>
		DelegateCommand CopyToAllChannelsCommand { get; }

	    /// <summary>
	    /// Копировать параметре "Пакет отправки" на все каналы
	    /// </summary>
	    DelegateCommand CopyPacketSizeAllChannels { get; }

        /// <summary>
        /// Копировать параметре "Пакет отправки" на все каналы с учетом фильтра
        /// </summary>
	    DelegateCommand CopyPacketSizeAllChannelsWithFilters { get; }

	    /// <summary>
	    /// These mirror the two packet size copy commands above, but for the recording stream type:
	    /// one targets all channels, the other only those that pass the current filter.
	    /// </summary>
	    DelegateCommand CopyTypeRecordingStreamAllChannels { get; }

	    DelegateCommand CopyTypeRecordingStreamAllChannelsWithFilters { get; }
		#endregion

		#region Methods

		/// <summary>
		/// Начальная инициализация
		/// </summary>
		void Initialization(IListServersControlVm listServersControlVm);

		void Refresh();

        void PerimeterChanged(clDevice device, PerimeterState state);

		#endregion

        #region Events
        
		event EventHandler<ChannelsSelectDialogEventArgs> OnChannelsSelectDialogShow;
		
		#endregion

        void SaveVisibleRow(List<IRecordModeChannelViewModel> toChannels);
    }
}
