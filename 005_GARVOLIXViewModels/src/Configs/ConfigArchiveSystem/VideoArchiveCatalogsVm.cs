/*
 * Presents a server's archive record folders as a grid and lets the user add, edit and delete them
 * through dialogs raised as events. Initialization loads one DetachedRecordFolderVm plus one
 * RecordFolderVm per folder in the settings into _recordFolders, and every change to that
 * collection rebuilds the grid Source and feeds the RealFolders view, both holding only real
 * folders. Add and edit read the dialog's result as soon as the event returns, then write changes
 * to both the settings model and the view-model list before raising OnChangeFolder. Initialization
 * must run first, since every command path reads _settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Utilities;
using GARVOLIX.Utils;
// ReSharper disable ExplicitCallerInfoArgument
namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
    public class VideoArchiveCatalogsVm : GridViewModelBase<IRecordFolderVm>, IVideoArchiveCatalogsVm
    {
        #region Fields

        /// <summary>
        /// Sorted and filtered view over _recordFolders, exposed as RealFolders; its filter hides
        /// entries whose IsRealFolder is false.
        /// </summary>
        private readonly CollectionViewSource _realFoldersView = new CollectionViewSource();
        /// <summary>
        /// Master list of folder view-models, including the detached entry; the grid Source is
        /// derived from it on every change.
        /// </summary>
        private readonly AsyncObservableCollection<IRecordFolderVm> _recordFolders = new AsyncObservableCollection<IRecordFolderVm>();
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private AsyncProgressCommand _deleteCommand;
        private bool _isLoading;
        private clArchiveSettings _settings;
        #endregion

        #region Events

        public event EventHandler<AddFolderDialogEventArgs> OnAddRecordPath;
        public event EventHandler<DeleteFolderDialogEventArgs> OnDeleteRecordPath;
        public event EventHandler<ChangeFolderDialogEventArgs> OnChangeFolder;

        #endregion

        #region Constructor

        public VideoArchiveCatalogsVm()
        {
            Columns = new ObservableCollection<Column>
                      {
                          new Column { FieldName = "Path", Header = Resources.VideoArchiveCatalogsVm_Path, Width = 200 },
                          new Column { FieldName = "ArchiveSpaceInGb", Header = Resources.VideoArchiveCatalogsVm_ArchiveSpaceInGb, Width = 150, FixedWidth = true },
                      };

            // Every Add, Remove or Clear rebuilds Source, so a load of N folders rebuilds it N + 2
            // times.
            _recordFolders.CollectionChanged += _recordFolders_CollectionChanged;

            _realFoldersView.Filter += _realFoldersView_Filter;
            _realFoldersView.Source = _recordFolders;
        }
        #endregion

        #region Properties

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading == value)
                    return;

                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        /// <summary>
        /// True when at least one folder view-model, detached entry included, reports unsaved
        /// edits.
        /// </summary>
        public bool IsEdit
        {
            get { return _recordFolders.Any(x => x.IsEdit); }
        }

        public ICollectionView RealFolders
        {
            get { return _realFoldersView.View; }
        }
        
        #endregion

        #region Commands

        public DelegateCommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal)); }
        }
        public DelegateCommand EditCommand
        {
            get { return _editCommand ?? (_editCommand = new DelegateCommand(EditInternal, CanEditInternal)); }
        }
        public AsyncProgressCommand DeleteCommandAsync
        {
            get { return _deleteCommand ?? (_deleteCommand = new AsyncProgressCommand(DeleteInternal, CanDeleteInternal)); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets _settings before filling, so commands invoked later work against these settings;
        /// IsLoading is reset in finally even if filling throws.
        /// </summary>
        public List<IRecordFolderVm> Initialization(clArchiveSettings settings, CancellationToken token)
        {
            try
            {
                IsLoading = true;
                _settings = settings;
                
                return FillRecordFolderVms();
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Marks every view-model, the detached one too, as saved by passing true.
        /// </summary>
        public void SavedOk()
        {
            foreach (var recordFolder in _recordFolders)
            {
                recordFolder.SavedOk(true);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Replaces Source with a new collection of only real folders, so the grid never shows the
        /// detached entry.
        /// </summary>
        private void _recordFolders_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Source =
                _recordFolders
                    .Where(x => x.IsRealFolder)
                    .ToObservableCollection();
        }

        /// <summary>
        /// Items that are not IRecordFolderVm keep the default Accepted value.
        /// </summary>
        private void _realFoldersView_Filter(object sender, FilterEventArgs e)
        {
            var vm = e.Item as IRecordFolderVm;

            if (vm != null)
                e.Accepted = vm.IsRealFolder;
        }
        #endregion

        #region Private
        /// <summary>
        /// The detached entry is always added first, so the returned list has one more element than
        /// _settings.RecordFolders; with three folders it returns four items.
        /// </summary>
        private List<IRecordFolderVm> FillRecordFolderVms()
        {
            _recordFolders.Clear();

            _recordFolders.Add(new DetachedRecordFolderVm(_settings));

            foreach (var recordFolder in _settings.RecordFolders)
            {
                _recordFolders.Add(new RecordFolderVm(recordFolder));
            }

            return _recordFolders.ToList();
        }

        #region Commands
        private void AddInternal()
        {
            AddOrUpdateInternal();
        }

        /// <summary>
        /// Edit is enabled only with exactly one selected row.
        /// </summary>
        private bool CanEditInternal()
        {
            return (_recordFolders.Count > 0)
                   && (SelectedItem != null)
                   && (SelectedItems.Count == 1);
        }
        private void EditInternal()
        {
            AddOrUpdateInternal(SelectedItem);
        }

        private bool CanDeleteInternal()
        {
            return (_recordFolders.Count > 0)
                && (SelectedItems != null) && (SelectedItems.Count > 0);
        }

        /// <summary>
        /// Copies the selection first because each DeleteRecordFolder call changes _recordFolders,
        /// which rebuilds Source while the loop runs.
        /// </summary>
        private void DeleteInternal()
        {
            List<IRecordFolderVm> selectedItems = SelectedItems.ToList();

            if(selectedItems.Count == 0)
                return;

            // The dialog is created and shown through the event on the UI thread; Item1 means go
            // ahead, Item2 is passed as deleteOnDrive.
            var userDecide = DispatcherHelper.CheckInvokeOnUI(() =>
            {
                IDeleteFolderDialogWindowVm dialog = IoCServiceViewModels.Instance.Get<IDeleteFolderDialogWindowVm>();

                if (OnDeleteRecordPath != null)
                    OnDeleteRecordPath(this, new DeleteFolderDialogEventArgs(dialog));

                if (dialog.DeleteFolderDialogControlVm.Result == DialogResultForm.Cancel)
                    return new Tuple<bool, bool>(false, false);

                // Both branches set Item2 to false, so folders are removed with deleteOnDrive
                // false.
                return new Tuple<bool, bool>(true, false);
            });

            if(!userDecide.Item1)
                return;

            foreach (var recordFolderVm in selectedItems)
                DeleteRecordFolder(recordFolderVm, userDecide.Item2);
        }

        /// <summary>
        /// Collects the Guid of each channel in the folder and asks clRecordFolder whether the
        /// server is recording any of them.
        /// </summary>
        private bool IsFolderRecording(IRecordFolderVm recordFolderVm)
        {
            var channels = recordFolderVm.RecordFolder.Channels.Select(cvm => cvm.Guid).ToList();
            return clRecordFolder.IsFolderRecording(_settings.Server, channels);
        }

        /// <summary>
        /// Removes the model, then the view-model (which rebuilds Source), then raises
        /// OnChangeFolder with true; Dispose runs last so handlers still get a live view-model.
        /// </summary>
        private void DeleteRecordFolder(IRecordFolderVm recordFolderVm, bool deleteOnDrive = false)
        {
            recordFolderVm.RecordFolder.Remove(deleteOnDrive);
            _recordFolders.Remove(recordFolderVm);

            if (OnChangeFolder != null)
                OnChangeFolder(this, new ChangeFolderDialogEventArgs(recordFolderVm, true));

            recordFolderVm.Dispose();
        }
        #endregion

        /// <summary>
        /// Without an OnAddRecordPath subscriber neither dialog is shown.
        /// </summary>
        private void AddOrUpdateInternal(IRecordFolderVm editRecordFolderVm = null)
        {
            if (OnAddRecordPath == null)
                return;

            if (editRecordFolderVm == null)
            {
                // A call with no argument binds to the parameterless overload, not back to this
                // method, so there is no recursion; AddInternal binds to that overload directly as
                // well.
                AddOrUpdateInternal();
            }
            else
            {
                UpdateInternal(editRecordFolderVm);
            }
        }

        private void AddOrUpdateInternal()
        {
            IAddFolderDialogWindowVm dialog = IoCServiceViewModels.Instance.Get<IAddFolderDialogWindowVm>();
            IAddFolderDialogControlVm dialogVm = dialog.AddFolderDialogControlVm;

            // Passing null as the second argument sets the dialog up for a new folder rather than
            // an existing one.
            dialogVm.Initialization(_settings.Server, null);

            // The Result is read right after the event returns, so a handler has to finish the
            // dialog before returning.
            OnAddRecordPath(this, new AddFolderDialogEventArgs(dialog));

            if (dialogVm.Result == DialogResultForm.Cancel)
                return;

            IRecordFolderVm recordFolderVm = dialogVm.RecordFolderVm;

            if (recordFolderVm == null)
                return;

            // The model is attached to the settings before it is listed in _settings.RecordFolders
            // and before the view-model enters _recordFolders.
            recordFolderVm.RecordFolder.Add(_settings);
            _settings.RecordFolders.Add(recordFolderVm.RecordFolder);

            if (_recordFolders != null)
                _recordFolders.Add(recordFolderVm);

            if (OnChangeFolder != null)
                OnChangeFolder(this, new ChangeFolderDialogEventArgs(recordFolderVm, false));
        }

        private void UpdateInternal(IRecordFolderVm editRecordFolderVm)
        {
            IEditFolderDialogWindowVm dialog = IoCServiceViewModels.Instance.Get<IEditFolderDialogWindowVm>();
            IAddFolderDialogControlVm dialogVm = dialog.AddFolderDialogControlVm;

            // Passing the selected view-model sets the shared dialog control up for editing that
            // folder.
            dialogVm.Initialization(_settings.Server, editRecordFolderVm);
            OnAddRecordPath(this, new AddFolderDialogEventArgs(dialog));

            if (dialogVm.Result == DialogResultForm.Cancel)
                return;

            IRecordFolderVm recordFolderVm = dialogVm.RecordFolderVm;

            if (recordFolderVm == null)
                return;

            // The dialog yields its own view-model, so the existing entry is found by matching
            // RecordFolder.Guid and updated in place.
            IRecordFolderVm oldRecordFolderVm = _recordFolders.FirstOrDefault(rf => rf.RecordFolder.Guid == recordFolderVm.RecordFolder.Guid);

            if (oldRecordFolderVm != null)
            {
                // Only ArchiveSpace, ArchiveSpaceInGb and MaxSize are copied back; other values
                // edited in the dialog do not reach the grid entry.
                oldRecordFolderVm.ArchiveSpace = recordFolderVm.ArchiveSpace;
                oldRecordFolderVm.ArchiveSpaceInGb = recordFolderVm.ArchiveSpaceInGb;
                oldRecordFolderVm.RecordFolder.MaxSize = recordFolderVm.RecordFolder.MaxSize;
            }

            // The settings list is searched separately by the same Guid; the match is flagged as
            // edited, given the new MaxSize and saved at once.
            var oldRecordFolder = _settings.RecordFolders.FirstOrDefault(rf => rf.Guid == recordFolderVm.RecordFolder.Guid);
            if (oldRecordFolder != null)
            {
                oldRecordFolder.SetEdited();
                oldRecordFolder.MaxSize = recordFolderVm.RecordFolder.MaxSize;
                oldRecordFolder.Save();
            }

            // Called with false, unlike SavedOk, after the settings model has been saved.
            if (oldRecordFolderVm != null)
                oldRecordFolderVm.SavedOk(false);

            // Handlers receive the dialog's view-model, not the entry updated in the list, and
            // false marks this as a change rather than a removal.
            if (OnChangeFolder != null)
                OnChangeFolder(this, new ChangeFolderDialogEventArgs(recordFolderVm, false));
        }
        #endregion
    }
}
