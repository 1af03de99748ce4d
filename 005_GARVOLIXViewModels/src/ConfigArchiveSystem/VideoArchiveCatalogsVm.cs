/*
 * Shows the archive's record folders as grid rows with drive and archive space columns, and lets
 * the user refresh, add and delete them. Initialization must run first: it stores the server and
 * settings, resets the per-drive free-space table and fills Source with one row per configured
 * folder. Rows on the same drive share one DriveSpace object, so when UpdateFreeSpace writes new
 * free space it reaches all of those rows at once. Add and delete raise events that carry a dialog
 * view model. After the handlers return, the code reads that view model's result and applies the
 * change to the folder, the settings list and the grid, then raises OnChangeFolder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using DevExpress.Xpf.Mvvm;
using DevExpress.Xpf.Editors.Helpers;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs;
using GARVOLIX.ViewModels.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    /// <summary>
    /// Each grid row is an IRecordFolderVm. Delete acts on SelectedItem, which comes from the base
    /// grid class.
    /// </summary>
    public class VideoArchiveCatalogsVm : GridViewModelBase<IRecordFolderVm>, IVideoArchiveCatalogsVm
        {
            #region --- Fields ---

            /// <summary>
            /// Set by Initialization. The add and delete paths keep its RecordFolders list in step
            /// with Source, so those commands depend on Initialization having run.
            /// </summary>
            private clArchiveSettings _settings;

            /// <summary>
            /// The same server object goes to every row, the add dialog, the recording check and
            /// the free-space query.
            /// </summary>
            private clConfigServer _server;
            private AsyncProgressCommand _refreshCommand;
            private DelegateCommand _addCommand;
            private DelegateCommand _deleteCommand;
            private bool _isLoading;

            /// <summary>
            /// Keyed by the first character of a folder path, taken as the drive letter. It is
            /// cleared on each Initialization and filled once per drive, so later
            /// free-space updates reach only drives seen here.
            /// </summary>
            private readonly Dictionary<string, DriveSpace> _drivesSpaces = new Dictionary<string, DriveSpace>();

            #endregion


            #region --- Constructor ---

            public VideoArchiveCatalogsVm()
            {
                // Each FieldName binds by name to a property of the row view model.
                // ArchiveSpaceInGb is the only column given a spin editor.
                Columns = new ObservableCollection<Column>
                          {
                              new Column {FieldName = "Path", Header = Resources.VideoArchiveCatalogsVm_Path, Width = 200},
                              new Column {FieldName = "TotalDriveSpaceInGb", Header = Resources.VideoArchiveCatalogsVm_TotalDriveSpaceInGb, Width = 100},
                              new Column {FieldName = "UsedDriveSpaceInGb", Header = Resources.VideoArchiveCatalogsVm_UsedDriveSpaceInGb, Width = 100},
                              new Column {FieldName = "ArchiveSpaceInGb", Header = Resources.VideoArchiveCatalogsVm_ArchiveSpaceInGb, Settings = ColumnType.SpinEdit, Width = 150},
                              new Column {FieldName = "FreeArchiveSpaceInGb", Header = Resources.VideoArchiveCatalogsVm_FreeArchiveSpaceInGb, Width = 150},
                          };
            }
            #endregion

            /// <summary>
            /// True only while Initialization runs. Change notification fires only when the value
            /// actually differs.
            /// </summary>
            public bool IsLoading
            {
                get
                {
                    return _isLoading;
                }
                set
                {
                    if (_isLoading != value)
                    {
                        _isLoading = value;
                        RaisePropertyChanged("IsLoading");
                    }
                }
            }

            public AsyncProgressCommand RefreshCommand
            {
                // Created on first read and reused after that. The other two commands follow the
                // same pattern.
                get { return _refreshCommand ?? (_refreshCommand = new AsyncProgressCommand(RefreshInternal)); }
            }

            public DelegateCommand AddCommand
            {
                get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal)); }
            }

            public DelegateCommand DeleteCommand
            {
                // The grid enables this command through CanDeleteInternal.
                get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteInternal, CanDeleteInternal)); }
            }

            public List<IRecordFolderVm> Initialization(clConfigServer server, clArchiveSettings settings, CancellationToken token)
            {
                // The finally block resets IsLoading even if filling throws or returns early on
                // cancellation.
                try
                {
                    IsLoading = true;
                    _server = server;
                    _settings = settings;
                    // Clearing the table makes free space be read again for each drive under the
                    // new settings.
                    _drivesSpaces.Clear();
                    return FillRecordFolderVms(server, token);
                }
                finally
                {
                    IsLoading = false;
                }
            }

            #region Implementation of IVideoArchiveCatalogs

            /// <summary>
            /// Событие возникающее при необходимости добавления архива записи.
            /// </summary>
            public event EventHandler<AddFolderDialogEventArgs> OnAddRecordPath;

            /// <summary>
            /// Событие возникающее при необходимости удалить архив записи.
            /// </summary>
            public event EventHandler<DeleteFolderDialogEventArgs> OnDeleteRecordPath;

            /// <summary>
            /// Событие возникающее при добавлении либо удалении записи архива.
            /// </summary>
            public event EventHandler<ChangeFolderDialogEventArgs> OnChangeFolder;

            #endregion

            #region --- Utils ------

            private List<IRecordFolderVm> FillRecordFolderVms(clConfigServer server, CancellationToken cancellationToken)
            {
                var recordFolderVms = new List<IRecordFolderVm>();
                foreach (var recordFolder in _settings.RecordFolders)
                {
                    // A cancellation here returns before Source is cleared, so the grid keeps its
                    // old rows and the caller gets a partial list.
                    if (cancellationToken.IsCancellationRequested) return recordFolderVms;
                    var driveLetter = GetDriveLetter(recordFolder.Path);
                    if (_drivesSpaces.ContainsKey(driveLetter) == false)
                    {
                        // Free space is read once per drive, from the first folder found on it.
                        // For example, D:\A and D:\B both map to key "D", so the second folder
                        // reuses the DriveSpace created for the first.
                        _drivesSpaces.Add(driveLetter, new DriveSpace {FreeSpace = recordFolder.GetFreeDiskSpace()});
                    }
                    var recordFolderVm = new RecordFolderVm(Source, recordFolder, server, _drivesSpaces[driveLetter]);
                    recordFolderVm.InitializeSpaceOnDisk();
                    recordFolderVms.Add(recordFolderVm);
                }

                // Source is emptied only after every row is built. A cancellation in the loop
                // below leaves the grid partly filled, while the full list is still returned.
                Source.Clear();
                foreach (var recordFolderVm in recordFolderVms)
                {
                    if (cancellationToken.IsCancellationRequested) return recordFolderVms;
                    Source.Add(recordFolderVm);
                }
                return recordFolderVms;
            }

        private void RefreshInternal()
        {
            // RefreshCommand is an async command, so the row update goes through
            // DispatcherHelper.CheckInvokeOnUI because the rows are bound to the grid.
            DispatcherHelper.CheckInvokeOnUI(UpdateSpaceOnDisk);
        }

        private void AddInternal()
        {
            // A new dialog view model is created for each add. It receives the drive-space table
            // and the current rows.
            var viewModel = IoCServiceViewModels.Instance.Get<IAddFolderDialogWindowVm>();
            viewModel.AddFolderDialogControlVm.Initialization(_server, _drivesSpaces, Source);
            // The handler is copied to a local before the null check, so it cannot become null
            // between the check and the call.
            var handler = OnAddRecordPath;
            if (handler != null)
                handler(this, new AddFolderDialogEventArgs(viewModel));


            // If the result is Close, or no folder was produced, nothing is changed.
            if (viewModel.AddFolderDialogControlVm.Result == DialogResultForm.Close) return;
            var recordFolderVm = viewModel.AddFolderDialogControlVm.RecordFolderVm;
            if (recordFolderVm == null) return;

            // AddRecordFolder sets MaxSize, calls RecordFolder.Add, refreshes free space and
            // raises OnChangeFolder as an addition. Only after that does the folder enter the
            // settings and the grid.
            AddRecordFolder(recordFolderVm);
            recordFolderVm.RecordFolder.IsAccessible = true;
            _settings.RecordFolders.Add(recordFolderVm.RecordFolder);
            Source.Add(recordFolderVm);
            recordFolderVm.RecordFolder.MaxSize = recordFolderVm.ArchiveSpace;
            // Нужно для обновления info settings.
            recordFolderVm.RecordFolder.Path = recordFolderVm.RecordFolder.Path;
            // Each row recomputes its figures from the DriveSpace values updated during
            // AddRecordFolder.
            UpdateSpaceOnDisk();
        }

        private void AddRecordFolder(IRecordFolderVm recordFolderVm)
        {
            recordFolderVm.RecordFolder.MaxSize = recordFolderVm.ArchiveSpace;
            recordFolderVm.RecordFolder.Add();
            // Updating free space after the change lets the shared DriveSpace objects reflect the
            // drive's new state.
            UpdateFreeSpace();

            // A false flag marks an addition; DeleteRecordFolder passes true.
            if (OnChangeFolder != null)
                OnChangeFolder(this, new ChangeFolderDialogEventArgs(recordFolderVm, false));
        }

        private void UpdateSpaceOnDisk()
        {
            // Each row recomputes its space figures, including from its shared DriveSpace.
            Source.ForEach(recordFolderVm => recordFolderVm.InitializeSpaceOnDisk());
        }

        private bool CanDeleteInternal()
        {
            // Needs a selection and at least two rows, so the last remaining folder cannot be
            // deleted through this command.
            return Source.Count > 1 && SelectedItem != null;
        }

        private void DeleteInternal()
        {
            if (SelectedItem == null)
                return;

            // A folder with channels recording gets only a message; no dialog is shown and nothing
            // is removed.
            if (IsFolderRecording(SelectedItem))
            {
                MessageBoxTask.RunTask("В данную папку в текущий момент времени ведутся записи. Для удаления папки сначала остановите все записи.");
                return;
            }


            var viewModel = IoCServiceViewModels.Instance.Get<IDeleteFolderDialogWindowVm>();

            if (OnDeleteRecordPath != null)
                OnDeleteRecordPath(this, new DeleteFolderDialogEventArgs(viewModel));

            if (viewModel.DeleteFolderDialogControlVm.Result == DialogResultForm.Close)
                return;

            // The dialog's IsDeleteAll choice becomes deleteOnDrive.
            DeleteRecordFolder(SelectedItem, viewModel.DeleteFolderDialogControlVm.IsDeleteAll);
        }

        private bool IsFolderRecording(IRecordFolderVm recordFolderVm)
        {
            // Collects the Guid of each channel bound to the folder; the server checks those
            // channels for recording.
            var channelIds = recordFolderVm.RecordFolder.Channels.Select(cvm => cvm.Guid).ToList();
            return clRecordFolder.IsFolderRecording(_server, channelIds);
        }

        private void DeleteRecordFolder(IRecordFolderVm recordFolderVm, bool deleteOnDrive=false)
        {
            // The folder is removed first, then its row and settings entry. After that, free space
            // is refreshed and OnChangeFolder is raised with true to mark a deletion.
            recordFolderVm.RecordFolder.Remove(deleteOnDrive);
            Source.Remove(recordFolderVm);
            _settings.RecordFolders.Remove(recordFolderVm.RecordFolder);
            UpdateFreeSpace();

            if (OnChangeFolder != null)
                OnChangeFolder(this, new ChangeFolderDialogEventArgs(recordFolderVm, true));
        }

        private void UpdateFreeSpace()
        {
            // The server returns entries keyed by path. Only drives already present in
            // _drivesSpaces are updated, and any others are ignored.
            var drivesspace = clFolder.GetFreeSpaceOnDrives(_server);
            foreach (var space in drivesspace)
            {
                var drives = GetDriveLetter(space.Key);
                if (_drivesSpaces.ContainsKey(drives))
                {
                    _drivesSpaces[drives].FreeSpace = space.Value;
                }
            }
        }

        private string GetDriveLetter(string path)
        {
            // Takes the first character, so "E:\Video" becomes "E". An empty path makes Substring
            // throw. Because the dictionary compares keys case-sensitively, "e" and "E" count as
            // different drives.
            return path.Substring(0, 1);
        }
        #endregion
    }
}
