/*
 * Lets the user pick the folder where snapshots of the selected server are written, and shows the
 * free and total space of that folder's drive in whole gigabytes. Initialization stores the server
 * list and loads the archive and snapshot settings of the selected server. Browse raises
 * OnFolderBrowserDialogShow so the view can show a folder dialog, checks the chosen path, and then
 * updates the folder and the space figures. Apply writes the folder into the loaded snapshot
 * settings and saves them. A static helper repeats a folder dialog until a non-CD path is chosen
 * or the dialog is cancelled.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.FileSystemBrowser.Local;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.ConfigArchiveSystem.SnapshotArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.FileBrowserDialog.Local;
using GARVOLIX.ViewModels.ListServers;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.SnapshotArchiveDialogs
{
    /// <summary>
    /// Модель представления снапшота
    /// </summary>
    public class SnapshotArchiveViewModel : ViewModelBase, ISnapshotArchiveViewModel
    {
        /// <summary>
        /// Used only to reject a folder that is already one of the archive record folders.
        /// </summary>
        private clArchiveSettings _archiveSettings;
        /// <summary>
        /// Null until Initialization; its Path is the saved value that CanApplyInternal compares
        /// against.
        /// </summary>
        private clSnapshotSettings _snapshotSettings;

        private IListServersControlVm _listServersControl;
        private string _snapshotDirectory;
        /// <summary>
        /// Whole gigabytes: integer division drops the remainder, so a drive with 1.5 GB free shows
        /// 1.
        /// </summary>
        private long _availableSpace;
        private long _totalAvailableSpace;
        private DelegateCommand _applyCommand;
        private DelegateCommand _browseCommand;

        /// <summary>
        /// Read from the server list on each access, so it throws NullReferenceException until
        /// Initialization has stored the list.
        /// </summary>
        public clConfigServer Server { get { return _listServersControl.SelectedServer; } }

        #region Public Properties

        /// <summary>
        /// Путь к папке
        /// </summary>
        public string SnapshotDirectory
        {
            get { return _snapshotDirectory; }
            set { _snapshotDirectory = value; RaisePropertyChanged("SnapshotDirectory"); }
        }

        /// <summary>
        /// Доступное место на диске
        /// </summary>
        public long AvailableSpace
        {
            get { return _availableSpace; }
            set { _availableSpace = value; RaisePropertyChanged("AvailableSpace"); }
        }

        public long TotalAvailableSpace
        {
            get { return _totalAvailableSpace; }
            set
            {
                _totalAvailableSpace = value;
                RaisePropertyChanged("TotalAvailableSpace");
            }
        }

        /// <summary>
        /// Применить
        /// </summary>
        public DelegateCommand ApplyCommand
        {
            // Created on first read and then reused; CanApplyInternal keeps it disabled until the
            // folder differs from the saved one.
            get { return _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyInternal, CanApplyInternal)); }
        }

        /// <summary>
        /// Обзор
        /// </summary>
        public DelegateCommand BrowseCommand
        {
            get { return _browseCommand ?? (_browseCommand = new DelegateCommand(BrowseInternal)); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Must run before Server, Browse or Apply. It does not subscribe to selection changes, so
        /// the loaded settings stay those of the server selected at this call.
        /// </summary>
        public void Initialization(IListServersControlVm listServersControlVm)
        {
            _listServersControl = listServersControlVm;
           
            InitializationData();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Инициализация
        /// </summary>
        private void InitializationData()
        {
            _archiveSettings = clArchiveSettings.Load(Server);

            _snapshotSettings = clSnapshotSettings.Load(Server);
           
            SnapshotDirectory = _snapshotSettings.Path;
            // The first figures come from the saved path, before the user browses.
            AvailableSpace = clFolder.GetFreeSpaceOnDrive(SnapshotDirectory) / ClientParameters.BytesInGb;
            TotalAvailableSpace = clFolder.GetTotalSpaceOnDrive(SnapshotDirectory)/ ClientParameters.BytesInGb;
        }

        /// <summary>
        /// Проверить, что настройки изменились
        /// </summary>
        /// <returns></returns>
        private bool CanApplyInternal()
        {
            // string.Equals is ordinal and case-sensitive, so changing "D:\Snap" to "d:\snap"
            // enables Apply.
            return _snapshotSettings != null && !string.Equals(SnapshotDirectory, _snapshotSettings.Path);
        }

        /// <summary>
        /// Применить
        /// </summary>
        private void ApplyInternal()
        {
            // Once Path matches SnapshotDirectory, CanApplyInternal returns false, so Apply turns
            // off after saving.
            _snapshotSettings.Path = SnapshotDirectory;
            _snapshotSettings.SetEdited();
            _snapshotSettings.Save();
        }

        /// <summary>
        /// Выбрать папку
        /// </summary>
        private void BrowseInternal()
        {
            IFolderBrowserDialogLocalWindowVm folderBrowserDialogLocalWindow = IoCServiceViewModels.Instance.Get<IFolderBrowserDialogLocalWindowVm>();
            IFolderBrowserDialogLocalControlVm folderBrowserDialog = folderBrowserDialogLocalWindow.FolderBrowserDialogControlVm;
            folderBrowserDialog.Initialization();
            // The handler runs synchronously, so SelectedPath is read after the view has shown the
            // dialog; with no subscriber it is read straight after Initialization.
            if (OnFolderBrowserDialogShow != null)
                OnFolderBrowserDialogShow(this, new FolderBrowserDialogEventArgs(folderBrowserDialogLocalWindow));

            // An empty path leaves the current folder and figures unchanged.
            if (string.IsNullOrEmpty(folderBrowserDialog.SelectedPath)) 
                return;
            
            // ValidateFolderForSnapshot shows its own message before returning false.
            if (!ValidateFolderForSnapshot(folderBrowserDialog.SelectedPath))
                return;

            SnapshotDirectory = folderBrowserDialog.SelectedPath;
            AvailableSpace = (long) clFolder.GetFreeSpaceOnDrive(folderBrowserDialog.SelectedPath)/ClientParameters.BytesInGb;
            TotalAvailableSpace = (long)clFolder.GetTotalSpaceOnDrive(folderBrowserDialog.SelectedPath)/ClientParameters.BytesInGb;
        }

        #endregion

        #region Static

        public event EventHandler<FolderBrowserDialogEventArgs> OnFolderBrowserDialogShow;

        /// <summary>
        /// Проверка выбранной папки для снапшота
        /// </summary>
        public static bool CheckedFolderForSnapshot(out string selectedPath)
        {
            selectedPath = string.Empty;
            bool cdSnapshot = false;
            var checkedSnapshotDirectory = false;
            // The drive list is taken once, before the loop, so every pass checks against the same
            // drives.
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            // Loops until the dialog returns Ok with a non-CD path, or is closed any other way.
            while (!checkedSnapshotDirectory)
            {
                FolderBrowserResultForm dialog = FolderBrowserTask.RunTask();
                selectedPath = dialog.SelectedPath;
                string path = selectedPath;
                if (dialog.DialogResultForm == DialogResultForm.Ok)
                {
                    // Only an exact drive root matches: "E:\" on a CD-ROM drive is rejected, but a
                    // subfolder such as "E:\Data" is not.
                    checkedSnapshotDirectory = !allDrives.Any(dr => dr.Name.Equals(path) && dr.DriveType == DriveType.CDRom);
                    cdSnapshot = checkedSnapshotDirectory;
                }
                else
                {
                    // Cancelling ends the loop with a false result, while selectedPath still holds
                    // the dialog's path.
                    checkedSnapshotDirectory = true;
                }


                // The warning appears only after Ok on a CD-ROM root, and the loop then shows the
                // dialog again.
                if(dialog.DialogResultForm==DialogResultForm.Ok&& !cdSnapshot)
                    MessageBox.Show(System.Windows.Application.Current.MainWindow, "Нельзя выбирать CD-привод для записи!", "Внимание!", MessageBoxButton.OK);
               
            }
            // True only when Ok was pressed on a path that is not a CD-ROM root.
            return cdSnapshot;
        }

        /// <summary>
        /// Write access is checked first, so an unwritable folder never reaches the archive check.
        /// The archive check is an exact, case-sensitive match, so "D:\Arch" and "D:\Arch\" count
        /// as different folders.
        /// </summary>
        private bool ValidateFolderForSnapshot(string selectedPath)
        {
            if (!clFolder.IsDirectoryWritable(selectedPath))
            {
                MessageBoxTask.RunTask(Resources.NotEnoughPrivileges, false);
                return false;
            }

            if (_archiveSettings.RecordFolders.Any(x => x.Path.Equals(selectedPath)))
            {
                MessageBoxTask.RunTask(Resources.ArchiveFolderSameAsSnapshotDirectory, false);
                return false;
            }

            return true;
        }

        #endregion
    }
}
