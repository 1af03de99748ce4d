using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    /// <summary>
    ///     VM объект папки для сохранения архива видеонаблюдения
    /// </summary>
    public partial class RecordFolderVm : ViewModelBase, IRecordFolderVm
    {
        private readonly DriveSpace _driveSpace;

        //Хранит все RecordFolders для смены выбранных каналов для записи
        private readonly ObservableCollection<IRecordFolderVm> _recordFoldersVms;
        private string _path;

        //Размер архива (замерен в барайтах)
        private long _archiveSpace;
        //Общий размер жесткого диска
        private long _totalDriveSpaceInGb;
        //Свободное пространство жесткого диска (если папка недоступна для записи то = 0)
        private long _freeDriveSpaceInGb;
        //Занятое пространство на жестком диске объектом
        private long _usedDriveSpaceInGb;
        //Свободное пространство контейнера архива
        private long _freeArchiveSpaceInGb;
        //Занятое пространство архива
        private long _usedArchiveSpaceInGb;
        //Занятое пространство архивом в папке (байты)
        private long _usedArchiveSpace;
        private DelegateCommand _relocationCommand;
        private string _devicesCount;
        private int _recordedChannelsCount;
        //Максимальный размер каталога (байты).  Это максимальный размер каталога,
        //который не включает в себя свободное место на диске, но ВКЛЮЧАЕТ в себя отведённый для каталога резерв.
        private long _savedArchiveSpace;

        private void DriveSpaceOnPropertyChanged(object sender,
            PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs == null)
            {
                return;
            }

            // Both free-space names on the shared DriveSpace affect the free-drive value shown
            // here.
            if (propertyChangedEventArgs.PropertyName == "FreeSpaceInGb" ||
                propertyChangedEventArgs.PropertyName == "FreeSpace")
            {
                RaisePropertyChanged("FreeDriveSpaceInGb");
            }
        }

        /// <summary>
        /// Обновляет оставшиеся значения, отображаемые в представлении ViewArchiveSystem
        /// </summary>
        public void RaiseFieldsPropertyChanged()
        {
            RaisePropertyChanged("TotalDriveSpaceInGb");
            RaisePropertyChanged("UsedDriveSpaceInGb");
            RaisePropertyChanged("FreeDriveSpaceInGb");
            RaisePropertyChanged("ArchiveSpaceInGb");
            RaisePropertyChanged("FreeArchiveSpaceInGb");
        }

        public clConfigServer Server { get; private set; }
        public clRecordFolder RecordFolder { get; private set; }

        /// <summary>
        ///     Выбранные для записи в архив каналы
        /// </summary>
        private ObservableCollection<clChannel> _selectedChannels = new ObservableCollection<clChannel>();


        public RecordFolderVm(ObservableCollection<IRecordFolderVm> recordFoldersVms, clRecordFolder recordFolder,
            clConfigServer server, DriveSpace driveSpace)
        {
            // The collection is shared by all folder view models, so Relocation can move channels
            // between them.
            _recordFoldersVms = recordFoldersVms;
            _driveSpace = driveSpace;
            RecordFolder = recordFolder;
            Server = server;
            _path = recordFolder.Path;
            _archiveSpace = recordFolder.MaxSize;
            // Keeps the size as loaded, which ArchiveSpaceInGb compares against to spot unsaved
            // changes.
            SavedArchiveSpace = _archiveSpace;
            // A copy, so later edits to recordFolder.Channels leave this snapshot as it was.
            SavedChannels = new List<clChannel>(recordFolder.Channels);
            // Subscribes to the shared DriveSpace; nothing shown here unsubscribes, so the
            // DriveSpace keeps this object reachable.
            _driveSpace.PropertyChanged += DriveSpaceOnPropertyChanged;
        }

        /// <summary>
        ///     Можно ли изменить размер архива
        /// </summary>
        public bool IsAvailableForChanges
        {
            get
            {
                //Архив можно изменить, если папка доступна для записи и на этот архив не идет запись
                return RecordFolder != null && RecordFolder.IsAccessible && RecordedChannelsCount == 0;
            }
        }

        /// <summary>
        ///     Флаг, идентифицирующий сохранение новых данных о объеме архива во временное поле
        /// </summary>
        public bool IsTemporarilyChangedArchiveSpace { get; set; }

        /// <summary>
        ///     Поле, хранящее значение объема архива при его временном изменении
        /// </summary>
        public long TemporarilyArchiveSpace { get; set; }

        /// <summary>
        ///     Список каналов, записывающихся в эту папку в последний момент сохраннения конфигурации архива
        /// </summary>
        public List<clChannel> SavedChannels { get; set; }

        /// <summary>
        ///     Команда для изменения мест сохранения каналов
        /// </summary>
        public DelegateCommand RelocationCommand
        {
            get { return _relocationCommand ?? (_relocationCommand = new DelegateCommand(Relocation, CanRelocation)); }
        }

        /// <summary>
        ///     Кол-во устройств, каналы которых записываются в архив хранящийся в данной папке
        /// </summary>
        public string DevicesCount
        {
            get { return _devicesCount; }
            set
            {
                _devicesCount = value;
                RaisePropertyChanged("DevicesCount");
            }
        }

        /// <summary>
        ///     Кол-во каналов записывающихся в архив (должен быть == 0, чтобы архив можно было перемещать)
        /// </summary>
        public int RecordedChannelsCount
        {
            get { return _recordedChannelsCount; }
            set
            {
                _recordedChannelsCount = value;
                RaisePropertyChanged("RecordedChannelsCount");
                // IsAvailableForChanges depends on this count, so its binding is refreshed too.
                RaisePropertyChanged("IsAvailableForChanges");
            }
        }

        /// <summary>
        ///     Инициализация занятого и свободного пространства в папке на диске
        /// </summary>
        public void InitializeSpaceOnDisk()
        {
            // Every space figure comes from server calls for _path, so this method costs several
            // server round trips.
            long totalSpaceOnDrive =
                Client.FileSystemBrowser.Server.clFolder.GetTotalSpaceOnDrive(Server, _path);
            long dummySizeInBytes = Client.FileSystemBrowser.Server.clFolder.GetDummySize(Server, _path);
            long folderSizeOnServer = Client.FileSystemBrowser.Server.clFolder.FolderSize(Server, _path);

            TotalDriveSpaceInGb = RecordFolder.IsAccessible ? totalSpaceOnDrive / ClientParameters.BytesInGb : 0;
            // Free drive space includes this folder's own allocation, since that space can be
            // handed back.
            FreeDriveSpaceInGb = RecordFolder.IsAccessible ? _driveSpace.FreeSpaceInGb + ArchiveSpaceInGb : 0;
            UsedDriveSpaceInGb = RecordFolder.IsAccessible
                ? (totalSpaceOnDrive -
                   Client.FileSystemBrowser.Server.clFolder.GetFreeSpaceOnDrive(Server, _path)) /
                  ClientParameters.BytesInGb
                : 0;
            FreeArchiveSpaceInGb = RecordFolder.IsAccessible
                ? Client.FileSystemBrowser.Server.clFolder.GetFreeSpace(Server, _path, RecordFolder.MaxSize) /
                  ClientParameters.BytesInGb
                : 0;
            // The dummy file's size is taken away so only recorded data counts as used archive
            // space; integer division drops any part of a GB.
            UsedArchiveSpaceInGb = RecordFolder.IsAccessible
                ? (folderSizeOnServer - dummySizeInBytes) / ClientParameters.BytesInGb
                : 0;
            UsedArchiveSpace = RecordFolder.IsAccessible ? folderSizeOnServer - dummySizeInBytes : 0;
        }
    }
}
