using System;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
    /// <summary>
    /// Интерфейс VM папки назначения.
    /// </summary>
    public interface IRecordFolderVm : IDisposable
    {
        /// <summary>
        /// Редактирование выбранной папки назначения.
        /// </summary>
        bool IsEdit { get; }

        /// <summary>
        /// Папка назначения.
        /// </summary>
        clRecordFolder RecordFolder { get; }
        
        /// <summary>
        /// Перемещение выделенных каналов.
        /// </summary>
        ObservableCollection<clChannel> SelectedChannels { get; }
        
        /// <summary>
        /// Команда перемещения выделенных каналов.
        /// </summary>
        DelegateCommand RelocationCommand { get; }

        /// <summary>
        /// Команда перемещения выделенных каналов посредством Drag And Drop.
        /// </summary>
        DelegateCommand DroppedCommand { get; }

        #region Параметры папки
        /// <summary>
        /// Описание папки места расположения для записи видеоматериалов. Например: путь x:\RightForCameras. Есть возможность просмотра всех устройств, куда записываются данные.
        /// </summary>
        string DevicesCount { get; set; }

        /// <summary>
        /// Описание папки места расположения для записи видеоматериалов. Например: путь x:\RightForCameras. Есть возможность просмотра каналов куда записываются данные.
        /// </summary>
        int RecordedChannelsCount { get; set; }
        
        /// <summary>
        /// Папка места расположения для записи видеоматериалов.
        /// </summary>
        string Path { get; set; }

        /// <summary>
        /// Выделенный объем для резервного хранения видеоматериалов в Gb.
        /// </summary>
        long ArchiveSpaceInGb { get; set; }

        /// <summary>
        /// Выделенный объем для резервного хранения видеоматериалов в байтах.
        /// </summary>
        long ArchiveSpace { get; set; }

        /// <summary>
        /// Доступна ли папка для записи.    
        /// </summary>
        bool IsAvailableForChanges { get; }

        /// <summary>
        /// Является ли реальным путем размещения папки.
        /// </summary>
        bool IsRealFolder { get; }

        /// <summary>
        /// Доступна ли папка.
        /// </summary>
        bool IsAccessible { get; }

        /// <summary>
        /// Сообщение о доступности папки.
        /// </summary>
        string AccessibleMessage { get; }

        #endregion

        /// <summary>
        /// Кол-во записываемых каналов.
        /// </summary>
        void CountRecordedChannelsDevices();

        /// <summary>
        /// Сохранение.
        /// </summary>
        /// <param name="isResetSelectedChannels">Сбрасывать ли модификации списка записываемых каналов</param>
        void SavedOk(bool isResetSelectedChannels = true);

        /// <summary>
        /// Объединение каналов.
        /// </summary>
        /// <param name="channels">Каналы.</param>
        void MergeChannels(System.Collections.Generic.IEnumerable<clChannel> channels);

        /// <summary>
        /// Удаление каналов.
        /// </summary>
        /// <param name="channels">Каналы.</param>
        void RemoveChannels(System.Collections.Generic.IEnumerable<clChannel> channels);

        /// <summary>
        /// Takes the new state of a node; isActive is true when the node has become active and
        /// false when it has not. The interface does not say which node is meant or how the folder
        /// reacts. Accessibility, availability for changes and the accessibility message are
        /// read-only here, so any change to them comes from inside the view model, for example on
        /// this call. Callers should not expect the folder values to be settled until this call
        /// returns.
        /// </summary>
        void OnNodeStateChanged(bool isActive);
    }
}
