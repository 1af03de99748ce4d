using System;
using System.Collections.ObjectModel;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
    /// <summary>
    /// Интерфейс VM вкладки настройки непрерывной записи на жесткий диск.
    /// </summary>
    public interface IContinuousRecordModeVm : ITabHeader, IDisposable
    {
        /// <summary>
        /// Коллекция перифериий.
        /// </summary>
        AsyncObservableCollection<clDevice> DeviceCollection { get; }

        /// <summary>
        /// Выделенные записи в грид.
        /// </summary>
        ObservableCollection<IContinuousRecordModeChannelVm> SelectedItems { get; set; }

        /// <summary>
        /// VM выделенной записи в грид.
        /// </summary>
        IContinuousRecordModeChannelVm SelectedChannelViewModel { get; set; }

        /// <summary>
        /// Коллекция VM записей для грида.
        /// </summary>
        AsyncObservableCollection<IContinuousRecordModeChannelVm> ChannelsCollection { get; set; }

        /// <summary>
        /// Коллекция расписаний.
        /// </summary>
        AsyncObservableCollection<clSchedule> Schedules { get; }

        /// <summary>
        /// Есть ли расписания.
        /// </summary>
        bool AnySchedules { get; }

        /// <summary>
        /// Идет загрузка.
        /// </summary>
        bool IsLoading { get; }

        /// <summary>
        /// Команда применения изменений.
        /// </summary>
        AsyncProgressCommand ApplyCommand { get; }

        /// <summary>
        /// Команда копирования настроек текущего канала во все выбранные каналы.
        /// </summary>
        DevExpress.Xpf.Mvvm.DelegateCommand CopySelectedChannelsCommand { get; }

        /// <summary>
        /// Команда копирования настроек текущего канала во все каналы.
        /// </summary>
        DevExpress.Xpf.Mvvm.DelegateCommand CopyToAllChannelsCommand { get; }

        /// <summary>
        /// Инициализация
        /// </summary>
        void Initialization();

        /// <summary>
        /// Перегрузка данных.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Изменения перефирий.
        /// </summary>
        /// <param name="device">Перефирия.</param>
        /// <param name="state">Состояние.</param>
        void PerimeterChanged(clDevice device, PerimeterState state);

        /// <summary>
        /// Событие показа окна выбора каналов для сохранения.
        /// </summary>
        event EventHandler<ChannelsSelectDialogEventArgs> OnChannelsSelectDialogShow;

        /// <summary>
        /// Сохранение параметров записи каналов в видимой области грида.
        /// </summary>
        /// <param name="toChannels">Каналы, в которых нужно сохранить текущие выставленные настройки.</param>
        void SaveVisibleRow(System.Collections.Generic.List<IContinuousRecordModeChannelVm> toChannels);
    }
}
