/*
 * Backs a dialog that adds a video archive folder on a server. Initialization must supply the
 * server, the shared drive-space dictionary and the list of existing folders before Browse or Add
 * run. Browse fills ArchivePath and the drive's free and total space in whole gigabytes, then sets
 * ArchiveSpace. The ArchiveSpace setter recolours the spin edit, toggles its tooltip and makes WPF
 * requery the Add command. Add runs a chain of checks on the path, may ask the user about a
 * non-empty folder, builds a new RecordFolderVm and closes the window with Ok, while Cancel closes
 * it with Cancel and leaves RecordFolderVm unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskClient;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.ConfigArchiveSystem;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.FileBrowserDialog.Server;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs
{
    public class AddFolderDialogControlVm : DialogViewModelBase, IAddFolderDialogControlVm
    {
        #region Fields

        /// <summary>
        /// Server connection used for every folder query and for creating the marshal object; it
        /// stays null until Initialization runs.
        /// </summary>
        private clConfigServer _server;
        /// <summary>
        /// Folders already in the archive; Add compares the new path against them and passes this
        /// same collection to the new RecordFolderVm.
        /// </summary>
        private ObservableCollection<IRecordFolderVm> _recordFolderViewModels;
        /// <summary>
        /// Shared with the caller through Initialization, so a drive entry added by Add is also
        /// visible outside this dialog; keys are the first character of a path.
        /// </summary>
        private IDictionary<string, DriveSpace> _driveSpaces;
        /// <summary>
        /// Free space in whole gigabytes on the drive of the last browsed path; it stays 0 until
        /// Browse picks a path, and ChangeSpinEditState treats 0 as no drive chosen yet.
        /// </summary>
        private long _availableSpace;

        #endregion

        #region Properties

        #region RecordFolderVm

        /// <summary>
        /// Null until Add passes every check; the opener reads it after an Ok result.
        /// </summary>
        private RecordFolderVm _recordFolderVm;
        public RecordFolderVm RecordFolderVm
        {
            get
            {
                return _recordFolderVm;
            }
        }

        #endregion 

        #region ArchiveSpace

        private long _archiveSpace;
        /// <summary>
        /// Quota in gigabytes. The value is stored before ChangeSpinEditState and the requery run,
        /// so both see the new value; InvalidateRequerySuggested makes WPF re-evaluate
        /// CanAddInternal.
        /// </summary>
        public long ArchiveSpace
        {
            get
            {
                return _archiveSpace;
            }
            set
            {
                _archiveSpace = value;

                ChangeSpinEditState();

                RaisePropertyChanged("ArchiveSpace");

                CommandManager.InvalidateRequerySuggested();
            }
        }

        #endregion

        #region ArchiveSpaceIsEnabled

        private bool _archiveSpaceIsEnabled;
        public bool ArchiveSpaceIsEnabled
        {
            get
            {
                return _archiveSpaceIsEnabled;
            }
            set
            {
                _archiveSpaceIsEnabled = value;

                RaisePropertyChanged("ArchiveSpaceIsEnabled");
            }
        }

        #endregion

        #region AvailableSpaceForeground

        private Brush _availableSpaceForeground;
        public Brush AvailableSpaceForeground
        {
            get
            {
                return _availableSpaceForeground;
            }
            private set
            {
                _availableSpaceForeground = value;

                RaisePropertyChanged("AvailableSpaceForeground");
            }
        }

        #endregion

        #region AvailableSpaceUnitsForeground

        private Brush _availableSpaceUnitsForeground;
        public Brush AvailableSpaceUnitsForeground
        {
            get
            {
                return _availableSpaceUnitsForeground;
            }
            private set
            {
                _availableSpaceUnitsForeground = value;

                RaisePropertyChanged("AvailableSpaceUnitsForeground");
            }
        }

        #endregion

        #region AvailableSpaceOnDisk

        private long _availableSpaceOnDisk;
        public long AvailableSpaceOnDisk
        {
            get
            {
                return _availableSpaceOnDisk;
            }
            private set
            {
                _availableSpaceOnDisk = value;

                RaisePropertyChanged("AvailableSpaceOnDisk");
            }
        }

        #endregion

        #region TotalSpaceOnDisk

        private long _totalSpaceOnDisk;
        public long TotalSpaceOnDisk
        {
            get
            {
                return _totalSpaceOnDisk;
            }
            private set
            {
                _totalSpaceOnDisk = value;

                RaisePropertyChanged("TotalSpaceOnDisk");
            }
        }

        #endregion

        #region TooltipText

        private string _tooltipText;
        public string TooltipText
        {
            get
            {
                return _tooltipText;
            }
            private set
            {
                _tooltipText = value;

                RaisePropertyChanged("TooltipText");
            }
        }

        #endregion

        #region TooltipIsOppen

        private bool _tooltipIsOpen;
        public bool TooltipIsOpen
        {
            get
            {
                return _tooltipIsOpen;
            }
            set
            {
                _tooltipIsOpen = value;

                RaisePropertyChanged("TooltipIsOpen");
            }
        }

        #endregion

        #region ArchivePath

        private string _archivePath;
        public string ArchivePath
        {
            get
            {
                return _archivePath;
            }
            set
            {
                _archivePath = value;

                RaisePropertyChanged("ArchivePath");
            }
        }
        #endregion

        #region SpinEditBorderBrush

        private Brush _spinEditBorderBrush;
        public Brush SpinEditBorderBrush
        {
            get
            {
                return _spinEditBorderBrush;
            }
            private set
            {
                _spinEditBorderBrush = value;

                RaisePropertyChanged("SpinEditBorderBrush");
            }
        }

        #endregion

        #region Result
        /// <summary>
        /// Read by the opener after the window closes; only Add and Cancel set it.
        /// </summary>
        private DialogResultForm _result;
        public DialogResultForm Result
        {
            get
            {
                return _result;
            }
            private set
            {
                _result = value;
            }
        }
        #endregion

        #region Commands

        #region AddCommand
        private DelegateCommand _addCommand;

        public DelegateCommand AddCommand
        {
            get
            {
                return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal, CanAddInternal));
            }
        }
        #endregion

        #region CancelCommand

        private DelegateCommand _cancelCommand;
        public DelegateCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal));
            }
        }
        #endregion

        #region BrowseCommand
        private DelegateCommand _browseCommand;
        public DelegateCommand BrowseCommand
        {
            get
            {
                return _browseCommand ?? (_browseCommand = new DelegateCommand(BrowseInternal));
            }
        }
        #endregion

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// ArchiveSpace starts at the default quota; because _availableSpace is still 0 here, the
        /// setter only closes the tooltip.
        /// </summary>
        public AddFolderDialogControlVm()
        {
            ArchiveSpace = ClientParameters.VideoDefaultDirectorySpace;
        }

        #region Private

        /// <summary>
        /// The spin edit is enabled only when a path is set and the drive's free space strictly
        /// exceeds the default quota; IsTextBoxEmpty compares with String.Empty, so a null
        /// ArchivePath counts as not empty.
        /// </summary>
        private void ChangeSpinEditAvailability()
        {
            ArchiveSpaceIsEnabled = !IsTextBoxEmpty() && IsDriveSpaceEnough();
        }

        /// <summary>
        /// For each existing folder, walks up the parents of path to the root and compares each
        /// parent's FullName with the folder's FullName using case-sensitive ==. Example: path
        /// D:\Video\Cam1 against existing D:\Video matches on the first parent and returns true. A
        /// path equal to an existing folder is left to CheckDuplicateFolder, and a new path that is
        /// a parent of an existing folder is not matched here.
        /// </summary>
        private bool CheckFolderIsSubFolder(string path, IEnumerable<IRecordFolderVm> recordFolderViewModels)
        {
            DirectoryInfo checkedFolder;
            DirectoryInfo parent;

            foreach (IRecordFolderVm archiveFolderVm in recordFolderViewModels)
            {
                checkedFolder = new DirectoryInfo(path);
                parent = new DirectoryInfo(archiveFolderVm.Path);

                while (checkedFolder.Parent != null)
                {
                    if (checkedFolder.Parent.FullName == parent.FullName)
                    {
                        return true;
                    }
                    checkedFolder = checkedFolder.Parent;
                }
            }

            return false;
        }

        /// <summary>
        /// Whole-string, case-insensitive match with no path normalisation, so "D:\Video\" and
        /// "D:\Video" are treated as different folders.
        /// </summary>
        private bool CheckDuplicateFolder(string path, IEnumerable<IRecordFolderVm> recordFolderViewModels)
        {
            return recordFolderViewModels.Any(recordFolderViewModel => String.Equals(path, recordFolderViewModel.Path, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Branch order matters: no drive chosen closes the tooltip without touching the border; a
        /// drive smaller than the default quota always warns; otherwise a valid value or an empty
        /// path clears the warning, and anything else warns with the free space.
        /// </summary>
        private void ChangeSpinEditState()
        {
            if (_availableSpace == 0)
            {
                TooltipIsOpen = false;
                return;
            }

            // When the drive holds less than the default quota no value can pass
            // IsArchiveSpaceCorrect, so the warning appears whatever ArchiveSpace is.
            if (_availableSpace < ClientParameters.VideoDefaultDirectorySpace)
            {
                SpinEditBorderBrush = Brushes.OrangeRed;
                TooltipIsOpen = true;
                TooltipText = Resources.AddFolderDialogControlVm_RestrictionSelectedDiskVolume;
                return;
            }

            // An empty path hides the warning even when ArchiveSpace is out of range.
            if (IsArchiveSpaceCorrect() || IsTextBoxEmpty())
            {
                SpinEditBorderBrush = Brushes.Transparent;
                TooltipIsOpen = false;
                return;
            }

            SpinEditBorderBrush = Brushes.OrangeRed;
            TooltipIsOpen = true;
            // The message is formatted with the free space in gigabytes, the upper bound of the
            // valid range.
            TooltipText = String.Format(Resources.AddFolderDialogControlVm_WrongArchiveSpaceValueToolTipText, _availableSpace);
        }

        #region Checking

        /// <summary>
        /// Inclusive range from VideoDefaultDirectorySpace to _availableSpace; with 200 GB free,
        /// 200 passes and 201 fails.
        /// </summary>
        private bool IsArchiveSpaceCorrect()
        {
            return ArchiveSpace >= ClientParameters.VideoDefaultDirectorySpace && (ArchiveSpace <= _availableSpace);
        }

        /// <summary>
        /// Strict comparison, so free space exactly equal to the default quota leaves the spin edit
        /// disabled.
        /// </summary>
        private bool IsDriveSpaceEnough()
        {
            return _availableSpace > ClientParameters.VideoDefaultDirectorySpace;
        }

        private bool IsTextBoxEmpty()
        {
            return ArchivePath == String.Empty;
        }

        #endregion

        #region Command execution methods

        /// <summary>
        /// CanExecute of AddCommand; before any browse _availableSpace is 0, which caps the valid
        /// range at 0.
        /// </summary>
        private bool CanAddInternal()
        {
            return IsArchiveSpaceCorrect();
        }

        /// <summary>
        /// Each failed check shows a message and returns with the dialog still open, in this order:
        /// duplicate, subfolder, inside the current directory, equal to the snapshot folder, not
        /// writable on the server. Only after all pass is the folder's existing content examined.
        /// </summary>
        private void AddInternal()
        {
            if (CheckDuplicateFolder(ArchivePath, _recordFolderViewModels))
            {
                MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_FolderAlreadyAddedMessage, false);
                return;
            }

            if (CheckFolderIsSubFolder(ArchivePath, _recordFolderViewModels))
            {
                MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_FolderIsSubFolderMessage, false);
                return;
            }

            // Substring test, so any path whose text contains the current directory, including its
            // subfolders, is rejected.
            if (ArchivePath.Contains(Directory.GetCurrentDirectory()))
            {
                MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_ArchiveFolderSameAsApplicationDirectory, false);
                return;
            }

            // Exact, case-sensitive comparison with the snapshot folder path.
            if (ArchivePath.Equals(ClientParameters.SnapShotFolder))
            {
                MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_ArchiveFolderSameAsSnapshotDirectory, false);
                return;
            }

            if (!clFolder.IsDirectoryWritable(_server, ArchivePath))
            {
                MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_NotEnoughPrivileges, false);
                return; 
            }

            // Holds the quota in gigabytes; it is multiplied by BytesInGb wherever bytes are
            // needed.
            var checkingArchiveSpaceInByte = ArchiveSpace;

            // Если папка не пустая
            if (!clFolder.IsFolderEmpty(_server, ArchivePath))
            {
                // Existing content in bytes is compared with the quota in bytes; with ArchiveSpace
                // 50 the limit is 50 × BytesInGb. Either prompt aborts Add on Cancel, and any
                // other answer lets it continue.
                if (clFolder.FolderSize(_server, ArchivePath) >= checkingArchiveSpaceInByte*ClientParameters.BytesInGb)
                {
                    if (MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_RecordFolderSizeLargerThanQuotaMessage, true) ==
                        DialogResultForm.Cancel)
                    {
                        return;
                    }
                }
                else
                {
                    if (MessageBoxTask.RunTask(Resources.AddFolderDialogControlVm_RecordFolderNotEmptyMessage, true) ==
                        DialogResultForm.Cancel)
                    {
                        return;
                    }
                }
            }

            // Получаем название диска по пути
            string diskName = ArchivePath.Substring(0, 1);

            // Если такого диска нет в словаре
            if (!_driveSpaces.ContainsKey(diskName))
            {
                // The key is the path's first character, for example "D" for D:\Video. The first
                // folder on a drive creates its DriveSpace from the server's free bytes, and later
                // folders on that drive get the same DriveSpace object.
                _driveSpaces.Add(diskName, new DriveSpace {FreeSpace = clFolder.GetFreeSpaceOnDrive(_server, ArchivePath)});
            }

            MarshalRecordFolder marshalRecordFolder = new MarshalRecordFolder(_server.CreateMarshal());

            clRecordFolder recordFolder = new clRecordFolder(marshalRecordFolder) 
            { 
                IsAccessible = true,
                Path = ArchivePath
            };

            recordFolder.SetCreated();

            // ArchiveSpaceInGb takes the quota in gigabytes and SavedArchiveSpace the same quota
            // in bytes; InitializeSpaceOnDisk runs only after both are set.
            _recordFolderVm = new RecordFolderVm(_recordFolderViewModels, recordFolder, _server, _driveSpaces[diskName])
            {
                ArchiveSpaceInGb = checkingArchiveSpaceInByte,
                SavedArchiveSpace = checkingArchiveSpaceInByte * ClientParameters.BytesInGb
            };

            _recordFolderVm.InitializeSpaceOnDisk();

            // Result is set before the close is raised, so it is already available when the
            // closing is handled.
            Result = DialogResultForm.Ok;
            RaiseCloseWindow(true);
        }

        private void CancelInternal()
        {
            Result = DialogResultForm.Cancel;
            RaiseCloseWindow(false);
        }

        /// <summary>
        /// Raised synchronously by Browse; SelectedPath is read as soon as the handlers return.
        /// </summary>
        public event EventHandler<FolderBrowserDialogEventArgs> OnFolderBrowserDialogShow;
        
        private void BrowseInternal()
        {
            IFolderBrowserDialogServerWindowVm folderBrowserDialogWindowVm = IoCServiceViewModels.Instance.Get<IFolderBrowserDialogServerWindowVm>();
            IFolderBrowserDialogServerControlVm folderBrowserDialogControlVm = folderBrowserDialogWindowVm.FolderBrowserDialogControlVm;

            // The browser is given this dialog's server before any handler receives it.
            folderBrowserDialogControlVm.Initialization(_server);

            if (OnFolderBrowserDialogShow != null)
            {
                OnFolderBrowserDialogShow(this, new FolderBrowserDialogEventArgs(folderBrowserDialogWindowVm));
            }
            
            // A null or empty selection, including the case with no handlers, leaves the path, the
            // space figures and ArchiveSpace unchanged.
            if (String.IsNullOrEmpty(folderBrowserDialogControlVm.SelectedPath))
            {
                return;
            }

            ArchivePath = folderBrowserDialogControlVm.SelectedPath;

            // Integer division truncates, so free bytes of 3.7 × BytesInGb give 3. This field is
            // updated before ArchiveSpace so the setter checks against the new drive.
            _availableSpace = clFolder.GetFreeSpaceOnDrive(_server, folderBrowserDialogControlVm.SelectedPath)/ClientParameters.BytesInGb;

            AvailableSpaceOnDisk = _availableSpace;
            AvailableSpaceOnDisk = clFolder.GetFreeSpaceOnDrive(_server, folderBrowserDialogControlVm.SelectedPath)/ClientParameters.BytesInGb;

            TotalSpaceOnDisk = clFolder.GetTotalSpaceOnDrive(_server, folderBrowserDialogControlVm.SelectedPath)/ClientParameters.BytesInGb;

            // Both free-space figures turn OrangeRed when the drive holds less than the default
            // quota.
            AvailableSpaceForeground = _availableSpace < ClientParameters.VideoDefaultDirectorySpace ? Brushes.OrangeRed : Brushes.Black;
            AvailableSpaceUnitsForeground = _availableSpace < ClientParameters.VideoDefaultDirectorySpace ? Brushes.OrangeRed : Brushes.Black;

            ChangeSpinEditAvailability();

            // Set last so the setter sees the new path and free space. It becomes the default
            // quota, or all free space when the drive has no more than that; a drive below the
            // default then also shows the disk-volume warning.
            ArchiveSpace = _availableSpace > ClientParameters.VideoDefaultDirectorySpace ? ClientParameters.VideoDefaultDirectorySpace : _availableSpace;
        }

        #endregion

        #endregion

        #endregion
        #region Initialization

        /// <summary>
        /// Must run before Browse or Add; it keeps references, not copies, so Add reads and extends
        /// the caller's own collections.
        /// </summary>
        public void Initialization(clConfigServer server, Dictionary<string, DriveSpace> drivesSpaces, ObservableCollection<IRecordFolderVm> recordFoldersVms)
        {
            _server = server;
            _recordFolderViewModels = recordFoldersVms;
            _driveSpaces = drivesSpaces;
        }
        #endregion
    }
}
