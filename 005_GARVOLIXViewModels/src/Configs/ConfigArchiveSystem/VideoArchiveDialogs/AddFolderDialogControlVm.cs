/*
 * Drives the dialog that adds a record folder to a configuration server or changes the size of an
 * existing one. Initialization has to run first: it stores the server, reads whether the server is
 * active and, when given a folder, switches to edit mode. Sizes are kept in whole gigabytes, with
 * drive byte counts divided by ClientParameters.BytesInGb and multiplied back when saving. Browse
 * picks the path and measures the drive. Each ArchiveSpace change re-validates the size and asks
 * commands to re-query. Add or Cancel sets Result before raising the close, and after Ok the
 * caller reads the folder from RecordFolderVm.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.FileBrowserDialog.Server;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs
{
    /// <summary>
    /// Вью модель контрола диалогового окна.
    /// </summary>
    public class AddFolderDialogControlVm : DialogViewModelBase, IAddFolderDialogControlVm
    {
        #region Поля

        /// <summary>
        /// Серверный объект-конфигурации
        /// </summary>
        private clConfigServer _server;

        /// <summary>
        /// Объем доступного места на диске
        /// </summary>
        private long _availableSpace;

        /// <summary>
        /// Size in GB of the edited folder when the dialog opened, or 0 when adding. It widens the
        /// accepted range in IsArchiveSpaceCorrect, and ButtonApplyActive compares against it.
        /// </summary>
        private long _oldValueArchivedPlace;
        /// <summary>
        /// Holds the folder passed to Initialization when editing, or the one AddInternal creates.
        /// It is null until one of these happens.
        /// </summary>
        private IRecordFolderVm _recordFolderVm;
        /// <summary>
        /// The requested size in GB. Set it only through ArchiveSpace so that validation and
        /// command re-query run.
        /// </summary>
        private long _archiveSpace;
        private bool _archiveSpaceIsEnabled;
        private Brush _availableSpaceForeground;
        private Brush _availableSpaceUnitsForeground;
        /// <summary>
        /// A display copy of _availableSpace. Validation reads the field, not this.
        /// </summary>
        private long _availableSpaceOnDisk;
        private long _totalSpaceOnDisk;
        private string _tooltipText;
        private bool _tooltipIsOpen;
        private string _archivePath;
        private Brush _spinEditBorderBrush;
        private DelegateCommand _addCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _browseCommand;
        private string _addCommandText;
        private bool _isServerActive;

        /// <summary>
        /// Редакирование каталога
        /// </summary>
        private bool _isEdit;

        /// <summary>
        /// Событие открытия диалогового окна выбора каталога
        /// </summary>
        public event EventHandler<FolderBrowserDialogEventArgs> OnFolderBrowserDialogShow;

        #endregion

        #region Конструктор

        public AddFolderDialogControlVm()
        {
            // Unless the default is 0 (when the setter returns at once), ChangeSpinEditState runs
            // here while _availableSpace is still 0, so it only closes the tooltip.
            ArchiveSpace = ClientParameters.VideoDefaultDirectorySpace;
        }

        #endregion

        #region Приватные методы

        /// <summary>
        /// Изменить доступность для редактирования поля "Архивное место"
        /// </summary>
        private void ChangeSpinEditAvailability()
        {
            // Example with a default of 10 GB: a drive with exactly 10 GB free keeps the field
            // disabled, because IsDriveSpaceEnough needs more than the default.
            ArchiveSpaceIsEnabled = IsServerActive && !IsTextBoxEmpty() && IsDriveSpaceEnough();
        }

        /// <summary>
        /// Изменить состояние поля "Архивное место"
        /// </summary>
        private void ChangeSpinEditState()
        {
            // 0 means no drive has been measured yet, or it has under 1 GB free after integer
            // division. The tooltip closes and the border brush is left as it was.
            if (_availableSpace == 0)
            {
                TooltipIsOpen = false;
            }
            else if (_availableSpace < ClientParameters.VideoDefaultDirectorySpace)
            {
                // Free space below the default is reported before the range check, even when the
                // current size would pass that check in edit mode.
                SpinEditBorderBrush = Brushes.OrangeRed;
                TooltipIsOpen = true;
                TooltipText = Resources.AddFolderDialogControlVm_RestrictionSelectedDiskVolume;
            }
            else if (IsArchiveSpaceCorrect() || IsTextBoxEmpty())
            {
                // An empty path also clears the warning.
                SpinEditBorderBrush = Brushes.Transparent;
                TooltipIsOpen = false;
            }
            else
            {
                SpinEditBorderBrush = Brushes.OrangeRed;
                TooltipIsOpen = true;
                // Example when adding, with a default of 10 and 50 GB free: a size of 60 fails the
                // range check, so the tooltip names 50.
                TooltipText = string.Format(Resources.AddFolderDialogControlVm_WrongArchiveSpaceValueToolTipText, _availableSpace);
            }
        }

        /// <summary>
        /// Корректно ли значение поля "Архивное место"
        /// </summary>
        /// <returns> true - корректно </returns>
        private bool IsArchiveSpaceCorrect()
        {
            // Inclusive range from the default size to the free space, or to the folder's size at
            // open when that is larger (0 when adding), so an edited folder can always shrink. For
            // example, with a default of 10 and 50 GB free, 10 through 50 are accepted when adding.
            return ArchiveSpace >= ClientParameters.VideoDefaultDirectorySpace && ArchiveSpace <= Math.Max(_availableSpace, _oldValueArchivedPlace);
        }

        /// <summary>
        /// Достаточно ли места на диске
        /// </summary>
        /// <returns> true - достаточно </returns>
        private bool IsDriveSpaceEnough()
        {
            // The comparison is strict: free space equal to the default counts as not enough,
            // although IsArchiveSpaceCorrect still accepts that size.
            return _availableSpace > ClientParameters.VideoDefaultDirectorySpace;
        }

        /// <summary>
        /// Пустая ли строка "Путь к каталогу"
        /// </summary>
        /// <returns> true - пустая </returns>
        private bool IsTextBoxEmpty()
        {
            // Only the empty string counts as empty. A null ArchivePath, as before anything is
            // set, is treated as not empty.
            return ArchivePath == string.Empty;
        }

        /// <summary>
        /// Можно ли сохранить каталог
        /// </summary>
        /// <returns> true - можно </returns>
        private bool CanAddInternal()
        {
            // The path is not tested here. In edit mode, Add stays disabled until the size differs
            // from its value at open.
            return IsServerActive && IsArchiveSpaceCorrect() && ButtonApplyActive();
        }

        /// <summary>
        /// Можно ли применить изменения
        /// </summary>
        /// <returns> true - можно </returns>
        private bool ButtonApplyActive()
        {
            // When adding, the old value is 0, so any nonzero size counts as a change. When
            // editing, typing the original size back disables Add again.
            return _oldValueArchivedPlace != ArchiveSpace;
        }

        /// <summary>
        /// Сохранить каталог
        /// </summary>
        private void AddInternal()
        {
            // Adding builds and validates a new folder object. Editing only resizes the folder
            // given to Initialization.
            if (!_isEdit)
            {
                // string.Equals is ordinal and case-sensitive, so only a path written exactly like
                // the snapshot folder is refused.
                if (ArchivePath.Equals(ClientParameters.SnapShotFolder))
                {
                    MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_ArchiveFolderSameAsSnapshotDirectory, false, null);
                    return;
                }

                // MaxSize is in bytes, so for example 10 GB becomes 10 * BytesInGb.
                var newFolder = new clRecordFolder(_server)
                                    {
                                        IsCreated = true,
                                        Guid = Guid.NewGuid(),
                                        IsAccessible = true,
                                        Path = ArchivePath,
                                        MaxSize = ArchiveSpace * ClientParameters.BytesInGb,
                                    };

                // Each early return below leaves the dialog open with Result unchanged.
                var maCanCreate = newFolder.CanCreate();

                if (!string.IsNullOrEmpty(maCanCreate.Error))
                {
                    MessageBoxTask.RunTask(maCanCreate.Error, false, null);
                    return;
                }

                // A warning Message is shown as a question, and only a Cancel answer stops the
                // save.
                if (!string.IsNullOrEmpty(maCanCreate.Message) && MessageBoxTask.RunTask(maCanCreate.Message, true, null) == DialogResultForm.Cancel)
                {
                    return;
                }

                // The new folder becomes visible through RecordFolderVm only after every check has
                // passed.
                _recordFolderVm = new RecordFolderVm(newFolder);
            }
            else
            {
                // A folder whose channels are being recorded is not resized. The server is asked
                // again each time Add runs.
                if (IsFolderRecording(_recordFolderVm))
                {
                    MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_EditRecordingFolder, false, null);
                    return;
                }

                // The byte size and the GB size are both written, so the two stay consistent.
                _recordFolderVm.ArchiveSpace = ArchiveSpace * ClientParameters.BytesInGb;
                _recordFolderVm.ArchiveSpaceInGb = ArchiveSpace;
            }

            // Result is set before the close is raised, so it is final for whoever reacts to the
            // close.
            Result = DialogResultForm.Ok;
            RaiseCloseWindow(true);
        }

        /// <summary>
        /// Отменить сохранение каталога
        /// </summary>
        private void CancelInternal()
        {
            Result = DialogResultForm.Cancel;
            RaiseCloseWindow(false);
        }

        /// <summary>
        /// Доступна ли кнопка "Обзор"
        /// </summary>
        /// <returns> true - доступна </returns>
        private bool CanBrowseInternal()
        {
            // Browsing is only for a new folder. In edit mode the path given to Initialization is
            // fixed.
            return !_isEdit && IsServerActive;
        }

        /// <summary>
        /// Открыть окно выбора каталога
        /// </summary>
        private void BrowseInternal()
        {
            // Resolves a folder browser view model and initialises it with this dialog's server
            // before it is shown.
            var windowVm = IoCServiceViewModels.Instance.Get<IFolderBrowserDialogServerWindowVm>();
            var browserWindow = windowVm.FolderBrowserDialogControlVm;

            browserWindow.Initialization(_server);

            // Showing the browser is left to the event handler. SelectedPath is read as soon as
            // the event returns, so only a path chosen by then is used.
            if (OnFolderBrowserDialogShow != null)
            {
                OnFolderBrowserDialogShow(this, new FolderBrowserDialogEventArgs(windowVm));
            }

            // An empty selection leaves the path, the measured space and the size untouched.
            if (string.IsNullOrEmpty(browserWindow.SelectedPath))
                return;

            ArchivePath = browserWindow.SelectedPath;

            // Integer division truncates to whole gigabytes, so for example 53.7 GB free becomes
            // 53.
            _availableSpace = clFolder.GetFreeSpaceOnDrive(_server, browserWindow.SelectedPath) / ClientParameters.BytesInGb;
            AvailableSpaceOnDisk = _availableSpace;
            TotalSpaceOnDisk = clFolder.GetTotalSpaceOnDrive(_server, browserWindow.SelectedPath) / ClientParameters.BytesInGb;
            // Both labels turn orange-red when the drive has less free space than the default
            // size.
            AvailableSpaceForeground = _availableSpace < ClientParameters.VideoDefaultDirectorySpace ? Brushes.OrangeRed : Brushes.Black;
            AvailableSpaceUnitsForeground = _availableSpace < ClientParameters.VideoDefaultDirectorySpace ? Brushes.OrangeRed : Brushes.Black;
            // Enablement is recomputed from the newly measured space before the size changes.
            ChangeSpinEditAvailability();

            // The size starts at the smaller of the default and the free space. With a default of
            // 10, 50 GB free gives 10 and 6 GB free gives 6. Warnings are re-evaluated only if
            // this value differs from the current one, because the setter skips unchanged values.
            ArchiveSpace = _availableSpace > ClientParameters.VideoDefaultDirectorySpace ? ClientParameters.VideoDefaultDirectorySpace : _availableSpace;
        }

        /// <summary>
        /// Запись происходит в данный момент
        /// </summary>
        /// <param name="recordFolderVm"> Модель каталога </param>
        /// <returns> true - идет запись</returns>
        private bool IsFolderRecording(IRecordFolderVm recordFolderVm)
        {
            // The server is asked about the GUIDs of this folder's channels.
            var channels = recordFolderVm.RecordFolder.Channels.Select(cvm => cvm.Guid).ToList();

            return clRecordFolder.IsFolderRecording(_server, channels);
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Вью модель каталога
        /// </summary>
        public IRecordFolderVm RecordFolderVm
        {
            get
            {
                return _recordFolderVm;
            }
        }

        /// <summary>
        /// Объем архивного места
        /// </summary>
        public long ArchiveSpace
        {
            get
            {
                return _archiveSpace;
            }
            set
            {
                // An unchanged value returns early, so neither validation nor PropertyChanged
                // runs.
                if (_archiveSpace == value)
                    return;

                _archiveSpace = value;
                ChangeSpinEditState();

                RaisePropertyChanged(() => ArchiveSpace);

                // Makes WPF re-query CanExecute, so commands such as AddCommand reflect the new
                // size.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Доступен ли к редактированию объем архивного места
        /// </summary>
        public bool ArchiveSpaceIsEnabled
        {
            get
            {
                return _archiveSpaceIsEnabled;
            }
            set
            {
                _archiveSpaceIsEnabled = value;
                RaisePropertyChanged(() => ArchiveSpaceIsEnabled);
            }
        }

        /// <summary>
        /// Цвет надписи доступного на диске места
        /// </summary>
        public Brush AvailableSpaceForeground
        {
            private set
            {
                _availableSpaceForeground = value;
                RaisePropertyChanged(() => AvailableSpaceForeground);
            }

            get
            {
                return _availableSpaceForeground;
            }
        }

        /// <summary>
        /// Цвет подписей к размерам свободного и общего объемов диска
        /// </summary>
        public Brush AvailableSpaceUnitsForeground
        {
            private set
            {
                _availableSpaceUnitsForeground = value;
                RaisePropertyChanged(() => AvailableSpaceUnitsForeground);
            }

            get
            {
                return _availableSpaceUnitsForeground;
            }
        }

        /// <summary>
        /// Объем свободного на диске места
        /// </summary>
        public long AvailableSpaceOnDisk
        {
            private set
            {
                _availableSpaceOnDisk = value;
                RaisePropertyChanged(() => AvailableSpaceOnDisk);
            }

            get
            {
                return _availableSpaceOnDisk;
            }
        }

        /// <summary>
        /// Объем общего места на диске
        /// </summary>
        public long TotalSpaceOnDisk
        {
            private set
            {
                _totalSpaceOnDisk = value;
                RaisePropertyChanged(() => TotalSpaceOnDisk);
            }

            get
            {
                return _totalSpaceOnDisk;
            }
        }

        /// <summary>
        /// Текст всплывающей подсказки предупреждения
        /// </summary>
        public string TooltipText
        {
            private set
            {
                _tooltipText = value;
                RaisePropertyChanged(() => TooltipText);
            }

            get
            {
                return _tooltipText;
            }
        }

        /// <summary>
        /// Открыта ли всплывающая подсказка предупреждения
        /// </summary>
        public bool TooltipIsOpen
        {
            get
            {
                return _tooltipIsOpen;
            }
            set
            {
                _tooltipIsOpen = value;
                RaisePropertyChanged(() => TooltipIsOpen);
            }
        }

        /// <summary>
        /// Путь к каталогу
        /// </summary>
        public string ArchivePath
        {
            get
            {
                return _archivePath;
            }
            set
            {
                // Setting the path does not re-run ChangeSpinEditAvailability or
                // ChangeSpinEditState. Those refresh only from Browse, Initialization and the
                // ArchiveSpace setter.
                _archivePath = value;
                RaisePropertyChanged(() => ArchivePath);
            }
        }

        /// <summary>
        /// Цвет границы текстовой панели выбора архивного места
        /// </summary>
        public Brush SpinEditBorderBrush
        {
            private set
            {
                _spinEditBorderBrush = value;
                RaisePropertyChanged(() => SpinEditBorderBrush);
            }

            get
            {
                return _spinEditBorderBrush;
            }
        }

        /// <summary>
        /// Комманда сохранения каталога
        /// </summary>
        public DelegateCommand AddCommand
        {
            get
            {
                return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal, CanAddInternal));
            }
        }

        /// <summary>
        /// Текст кнопки добавления каталога
        /// </summary>
        public string AddCommandText
        {
            get
            {
                return _addCommandText;
            }
            private set
            {
                _addCommandText = value;
                RaisePropertyChanged(() => AddCommandText);
            }
        }

        /// <summary>
        /// Комманда отмены сохранения каталога
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal));
            }
        }

        /// <summary>
        /// Комманда открытия окна выбора каталога
        /// </summary>
        public DelegateCommand BrowseCommand
        {
            get
            {
                return _browseCommand ?? (_browseCommand = new DelegateCommand(BrowseInternal, CanBrowseInternal));
            }
        }

        /// <summary>
        /// Активен ли сервер
        /// </summary>
        public bool IsServerActive
        {
            get
            {
                return _isServerActive;
            }
            private set
            {
                _isServerActive = value;
                RaisePropertyChanged(() => IsServerActive);
            }
        }

        /// <summary>
        /// Результат диалога
        /// </summary>
        public DialogResultForm Result { get; private set; }

        #endregion

        #region Публичные методы интерфейса IAddFolderDialogControlVm

        /// <summary>
        /// Инициализация модели
        /// </summary>
        /// <param name="server"> Серверный объект-конфигурации </param>
        /// <param name="recordFolderVm"> Модель каталога </param>
        public void Initialization(clConfigServer server, IRecordFolderVm recordFolderVm = null)
        {
            // server must not be null, because its ServerId is read below.
            _server = server;

            AddCommandText = Resources.AddFolderDialogControlVm_AddCommand;

            // If the holder has no server with this ID, IsServerActive stays false. That disables
            // Add, Browse and the size field.
            var currectServer = ServerHolder.Instance.Get(server.ServerId);

            if (currectServer != null)
                IsServerActive = currectServer.IsActive;

            if (recordFolderVm != null)
            {
                AddCommandText = Resources.AddFolderDialogControlVm_EditCommand;
                _isEdit = true;
                _recordFolderVm = recordFolderVm;
                ArchivePath = recordFolderVm.Path;
                // This is set before _oldValueArchivedPlace and before measuring, so
                // ChangeSpinEditState runs with nothing measured and only closes the tooltip.
                ArchiveSpace = recordFolderVm.ArchiveSpaceInGb;
                _oldValueArchivedPlace = recordFolderVm.ArchiveSpaceInGb;

                // With an inactive server the drive is not measured, so _availableSpace stays 0
                // and the size field stays disabled.
                if (IsServerActive)
                {
                    _availableSpace = clFolder.GetFreeSpaceOnDrive(_server, recordFolderVm.Path) / ClientParameters.BytesInGb;
                    AvailableSpaceOnDisk = _availableSpace;
                    TotalSpaceOnDisk = clFolder.GetTotalSpaceOnDrive(_server, recordFolderVm.Path) / ClientParameters.BytesInGb;
                }
                // Example with a default of 10 and a 40 GB folder: with 100 GB free, the field is
                // enabled and 10 through 100 are accepted. With 5 GB free, the field stays
                // disabled, though 10 through 40 would pass the range check.
                ChangeSpinEditAvailability();
            }
        }

        #endregion
    }
}
