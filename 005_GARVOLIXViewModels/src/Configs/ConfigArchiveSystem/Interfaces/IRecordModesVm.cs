using System;
using System.Collections.ObjectModel;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs;
using GARVOLIX.ViewModels;
using System.Collections.Generic;
using GARVOLIX.ViewModels.Helpers;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
    /// <summary>
    /// View model of the recording modes tab; disposable, so the owner must dispose it when the tab
    /// is closed to release what it holds.
    /// </summary>
    public interface IRecordModesVm : ITabHeader, IDisposable
    {
        /// <summary>
        /// Коллекция устройств
        /// </summary> 
        AsyncObservableCollection<clDevice> DeviceCollection { get; }

        /// <summary>
        /// Выбранные каналы в данный момент
        /// </summary>
        ObservableCollection<IRecordModeChannelVm> SelectedItems { get; set; }

        /// <summary>
        /// Текущий выбранный канал
        /// </summary>
        IRecordModeChannelVm SelectedChannelViewModel { get; set; }

        /// <summary>
        /// Коллекция всех видимых каналов
        /// </summary>
        AsyncObservableCollection<IRecordModeChannelVm> ChannelsCollection { get; set; }

        /// <summary>
        /// Говорит о том, производятся ли какие-либо операции в данный момент
        /// </summary>
        bool IsLoading { get; }

        /// <summary>
        /// Применить
        /// </summary>
        AsyncProgressCommand ApplyCommand { get; }

        /// <summary>
        /// Устанавливает размер пакета для всех каналов
        /// </summary>
        DelegateCommand CopyPacketSizeAllChannels { get; }

        /// <summary>
        /// Устанавливает размер пакета для всех каналов с учетом заданных фильтров
        /// </summary>
        DelegateCommand CopyPacketSizeAllChannelsWithFilters { get; }

        /// <summary>
        /// Устанавливает тип записываемого потока для всех каналов
        /// </summary>
        DelegateCommand CopyTypeRecordingStreamAllChannels { get; }

        /// <summary>
        /// Устанавливает тип записываемого потока для всех каналов с учетом заданных фильтров
        /// </summary>
        DelegateCommand CopyTypeRecordingStreamAllChannelsWithFilters { get; }

        /// <summary>
        /// Производит инициализацию необходимых данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Производит обновление необходимых данных
        /// </summary>
        void Refresh();

        /// <summary>
        /// Перехватывает изменения объекта
        /// </summary>
        /// <param name="device">Наблюдаемый объект</param>
        /// <param name="state">Состояние объекта</param>
        void PerimeterChanged(clDevice device, PerimeterState state);

        /// <summary>
        /// Событие, при выполнении которого необходимо отразуть диалоговое окно выбора каналов
        /// </summary>
        event EventHandler<ChannelsSelectDialogEventArgs> OnChannelsSelectDialogShow;

        /// <summary>
        /// Stores the rows currently visible in the grid; the filtered copy commands act on the
        /// channels passed here, so call it before those commands run.
        /// </summary>
        void SaveVisibleRow(List<IRecordModeChannelVm> toChannels);
    }
}
