using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    public partial class RecordFolderVm
    {
        /// <summary>
        ///     Путь на сервере
        /// </summary>
        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                RaisePropertyChanged("Path");
                // The drive values depend on the path, so dependent bindings are told to re-read
                // them.
                RaisePropertyChanged("TotalDriveSpace");
                RaisePropertyChanged("UsedDriveSpace");
            }
        }

        /// <summary>
        ///     Локальный объем жесткого диска (Гб)
        /// </summary>
        public long TotalDriveSpaceInGb
        {
            get { return _totalDriveSpaceInGb; }
            private set
            {
                _totalDriveSpaceInGb = value;
                RaisePropertyChanged("TotalDriveSpaceInGb");
            }
        }

        /// <summary>
        ///     Свободное локальное пространство жесткого диска (Гб)
        /// </summary>
        public long FreeDriveSpaceInGb
        {
            get { return _freeDriveSpaceInGb; }
            private set
            {
                _freeDriveSpaceInGb = value;
                RaisePropertyChanged("FreeDriveSpaceInGb");
            }
        }

        /// <summary>
        ///     Занятое локальное пространство жесткого диска (Гб)
        /// </summary>
        public long UsedDriveSpaceInGb
        {
            get { return _usedDriveSpaceInGb; }
            private set
            {
                _usedDriveSpaceInGb = value;
                RaisePropertyChanged("UsedDriveSpaceInGb");
            }
        }

        /// <summary>
        ///     Выделяемый размер под хранение архива (Гб)
        /// </summary>
        public long ArchiveSpaceInGb
        {
            //Если папка недоступна для записи, то = 0, иначе = _archiveSpace в Гб
            get { return RecordFolder.IsAccessible ? _archiveSpace / ClientParameters.BytesInGb : 0; }
            set
            {
                long oldArchiveSpaceInGb = ArchiveSpaceInGb;
                // The input is in GB and the stored value is in bytes, e.g. 2 GB gives 2 *
                // BytesInGb.
                _archiveSpace = value * ClientParameters.BytesInGb;
                RaisePropertyChanged("ArchiveSpaceInGb");

                // Remembers an unsaved size so it can be told apart from SavedArchiveSpace.
                if (_archiveSpace != SavedArchiveSpace)
                {
                    IsTemporarilyChangedArchiveSpace = true;
                    TemporarilyArchiveSpace = _archiveSpace;
                }
                else
                {
                    IsTemporarilyChangedArchiveSpace = false;
                }

                // The size taken before and after the change: for an accessible folder the drive
                // gets back the old size and gives up the new one; an inaccessible one takes none.
                long lostArchiveSpace = oldArchiveSpaceInGb - ArchiveSpaceInGb;
                _driveSpace.FreeSpaceInGb += lostArchiveSpace;

                RecordFolder.MaxSize = _archiveSpace;
                RecordFolder.SetEdited();

                long freeArchiveSpace = RecordFolder.IsAccessible
                    ? Client.FileSystemBrowser.Server.clFolder.GetFreeSpace(Server, _path, RecordFolder.MaxSize) /
                      ClientParameters.BytesInGb
                    : 0;
                // A negative free-space result is not shown; the last value is kept instead.
                if (freeArchiveSpace >= 0)
                {
                    FreeArchiveSpaceInGb = freeArchiveSpace;
                }
            }
        }

        /// <summary>
        ///     Выделяемый размер под хранение архива (Байты)
        /// </summary>
        public long ArchiveSpace
        {
            //Если папка недоступна для записи, то = 0, иначе = _archiveSpace
            get { return RecordFolder.IsAccessible ? _archiveSpace : 0; }
            set
            {
                _archiveSpace = value;
                RaisePropertyChanged("ArchiveSpace");
            }
        }

        /// <summary>
        ///     Свободное пространство для записи архива в папку (Гб)
        /// </summary>
        public long FreeArchiveSpaceInGb
        {
            //Если папка недоступна для записи, то = 0, иначе = _freeArchiveSpaceInGb
            get { return RecordFolder.IsAccessible ? _freeArchiveSpaceInGb : 0; }
            private set
            {
                _freeArchiveSpaceInGb = value;
                RaisePropertyChanged("FreeArchiveSpaceInGb");
            }
        }

        /// <summary>
        ///     Занятое пространство архивом в папке (Гб)
        /// </summary>
        public long UsedArchiveSpaceInGb
        {
            //Если папка недоступна для записи, то = 0, иначе = _usedArchiveSpaceInGb
            get { return RecordFolder.IsAccessible ? _usedArchiveSpaceInGb : 0; }
            private set
            {
                _usedArchiveSpaceInGb = value;
                RaisePropertyChanged("UsedArchiveSpaceInGb");
            }
        }

        /// <summary>
        ///     Занятое пространство архивом в папке (байты)
        /// </summary>
        public long UsedArchiveSpace
        {
            //Если папка недоступна для записи, то = 0, иначе = _usedArchiveSpace
            get { return RecordFolder.IsAccessible ? _usedArchiveSpace : 0; }
            private set
            {
                _usedArchiveSpace = value;
                RaisePropertyChanged("UsedArchiveSpace");
            }
        }

        /// <summary>
        ///     Выбранные для записи в архив каналы
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Client.Device.clChannel> SelectedChannels
        {
            get { return _selectedChannels; }
            // The setter swaps the collection without raising a change event, so a binding keeps
            // the old collection.
            set { _selectedChannels = value; }
        }

        /// <summary>
        ///     Максимальный размер каталога (байты).  Это максимальный размер каталога,
        ///     который не включает в себя свободное место на диске, но ВКЛЮЧАЕТ в себя отведённый для каталога резерв.
        /// </summary>
        public long SavedArchiveSpace
        {
            get { return _savedArchiveSpace; }
            set
            {
                _savedArchiveSpace = value;
                RaisePropertyChanged("SavedArchiveSpace");
            }
        }
    }
}
