using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.ArchiveSystemSettings.VideoArchiveDialogs;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    /// <summary>
    /// Модель представления архива
    /// </summary>
    public class VideoArchiveViewModel : ViewModelBase, IVideoArchiveViewModel
    {
        #region Fields

        private clArchiveSettings _settings;
        
        /// <summary>
        /// Список серверов
        /// </summary>
        private IListServersControlVm _listServersControl;

        /// <summary>
        /// Each reload gets a new token so an older, still-queued load can be cancelled before it
        /// starts.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        private AsyncProgressCommand _applyCommand;

        /// <summary>
        /// События
        /// </summary>
        private readonly AutoResetEvent _initializationFinishedEvent=new AutoResetEvent(true);
        #endregion
        #region constructors
        public VideoArchiveViewModel(IVideoArchiveCatalogsVm videoArchiveCatalogsVm, IVideoArchiveCatalogsRecordingVm recordingVm)
        {
            VideoArchiveCatalogsVm = videoArchiveCatalogsVm;
            VideoArchiveCatalogsRecordingVm = recordingVm;
            // Add and delete requests from the catalog model are re-raised with this model as
            // sender, so the view subscribes here.
            VideoArchiveCatalogsVm.OnAddRecordPath+=VideoArchiveCatalogsVm_OnAddRecordPath;
            VideoArchiveCatalogsVm.OnDeleteRecordPath += VideoArchiveCatalogsVm_OnDeleteRecordPath;
            VideoArchiveCatalogsVm.OnChangeFolder+=VideoArchiveCatalogsVm_OnChangeFolder;
        }
        #endregion

        #region events
        private void _listServersControl_OnSelectedServerChanged(object sender, EventArgs e)
        {
            InitializationData();
        }
        void VideoArchiveCatalogsVm_OnAddRecordPath(object sender, AddFolderDialogEventArgs e)
        {
            if (OnAddRecordPath != null)
                OnAddRecordPath(this, e);
        }
        void VideoArchiveCatalogsVm_OnDeleteRecordPath(object sender, DeleteFolderDialogEventArgs e)
        {
            if (OnDeleteRecordPath != null)
                OnDeleteRecordPath(this, e);
        }
        void VideoArchiveCatalogsVm_OnChangeFolder(object sender, ChangeFolderDialogEventArgs e)
        {
            
            if (VideoArchiveCatalogsRecordingVm != null)
            {
                VideoArchiveCatalogsRecordingVm.ChangeFolder(e.RecordFolderVm,e.IsDelete);
            }
        }

        public event EventHandler<AddFolderDialogEventArgs> OnAddRecordPath;
        public event EventHandler<DeleteFolderDialogEventArgs> OnDeleteRecordPath;
        public event EventHandler<EventArgs> OnSaved;
        #endregion
        #region Public Properties



        /// <summary>
        /// Текущий сервер
        /// </summary>
        public clConfigServer CurrentServer { get { return _listServersControl.SelectedServer; } }

        /// <summary>
        /// Модель архива
        /// </summary>
        public IVideoArchiveCatalogsVm VideoArchiveCatalogsVm { get; private set;}

        /// <summary>
        /// Модель записи архива
        /// </summary>
        public IVideoArchiveCatalogsRecordingVm VideoArchiveCatalogsRecordingVm { get; private set; }

       /// <summary>
        /// команда применения
       /// </summary>
        public AsyncProgressCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new AsyncProgressCommand(ApplyInternal, CanApplyCommand)); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Проверка, что данные изменились
        /// </summary>
        /// <returns></returns>
        private bool CanApplyCommand()
        {
            // Apply is enabled when any folder's quota or channel list differs from its saved
            // value, or the default folder's Guid changed; a change of default is ignored while
            // either side is null. Without settings (a failed load) it stays off.
            return _settings != null && (VideoArchiveCatalogsVm.Source.Any(x => !(x.ArchiveSpace == x.SavedArchiveSpace)) || VideoArchiveCatalogsVm.Source.Any(x=>!ListHelper.ListsEquals(x.RecordFolder.Channels, x.SavedChannels)) || (VideoArchiveCatalogsRecordingVm.DefaultRecordFolderVm != null && _settings.DefaultRecordFolder!=null && !_settings.DefaultRecordFolder.Guid.Equals(VideoArchiveCatalogsRecordingVm.DefaultRecordFolderVm.RecordFolder.Guid)));
        }

        /// <summary>
        /// The default folder is taken from the recording model, which must have one; otherwise
        /// this throws before anything is saved.
        /// </summary>
        private void ApplyInternal()
        {
            //Установка каталога для записи по умолчанию, первого в списке
            _settings.DefaultRecordFolder = VideoArchiveCatalogsRecordingVm.DefaultRecordFolderVm.RecordFolder;
            //Guid каталога по умолчанию отдельно, чтобы можно было отслеживать измение этого параметра в очереди
            _settings.DefaultRecordFolderGuid=VideoArchiveCatalogsRecordingVm.DefaultRecordFolderVm.RecordFolder.Guid;

            // Without a folder list nothing is saved, even though the default folder was already
            // assigned above.
            if (VideoArchiveCatalogsVm.Source == null) return;

            _settings.SetEdited();
            _settings.Save();

            //Сохраняем изменение квот
            var temporarilyChangedArchiveSpace =VideoArchiveCatalogsVm.Source.Where(recordFolderVm => recordFolderVm.IsTemporarilyChangedArchiveSpace);
            // Pending quota edits become the saved values only once Save has not thrown, so
            // CanApplyCommand sees no difference after saving and keeps Apply on after a failure.
            foreach (var source in temporarilyChangedArchiveSpace)
            {
                source.SavedArchiveSpace = source.TemporarilyArchiveSpace;
                source.IsTemporarilyChangedArchiveSpace = false;
            }

            // SetSavedOK runs only if Save did not throw; OnSaved is raised only after a
            // successful save.
            _settings.SetSavedOK();
            if (OnSaved!= null)
                OnSaved(this, EventArgs.Empty);
        }


        public void Initialization(IListServersControlVm listServersControlVm)
        {
            _listServersControl = listServersControlVm;
            // Unsubscribing first keeps repeated Initialization calls from attaching the handler
            // twice and reloading twice per server change.
            _listServersControl.OnSelectedServerChanged -= _listServersControl_OnSelectedServerChanged;
            _listServersControl.OnSelectedServerChanged += _listServersControl_OnSelectedServerChanged;
            InitializationData();
        }

        public void PerimeterChanged(clDevice device, PerimeterState state)
        {
            VideoArchiveCatalogsRecordingVm.PerimeterChanged(device,state);
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <returns></returns>
        private void InitializationData()
        {
            // A load that is still pending is cancelled before the new one is queued; the disposed
            // source is never reused.
            if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
                _tokenSource = null;
            }
            _tokenSource = new CancellationTokenSource();
            var cancellationToken = _tokenSource.Token;

            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // Waits for the previous load to finish so two loads never fill the same child
                    // models at once.
                    _initializationFinishedEvent.WaitOne();

                    try
                    {
                        VideoArchiveCatalogsVm.IsLoading = true;
                        VideoArchiveCatalogsRecordingVm.IsLoading = true;

                        // The server is read once so both child models are filled for the same
                        // server even if the selection changes meanwhile.
                        clConfigServer server = CurrentServer;

                        _settings = clArchiveSettings.Load(server);

                        //Инициализация моделей представления каталогов для записи
                        List<IRecordFolderVm> recordFolderViewModels = VideoArchiveCatalogsVm.Initialization(server,_settings, cancellationToken);

                        // The recording model receives the folder models built just above, so both
                        // lists share the same instances.
                        VideoArchiveCatalogsRecordingVm.Initialization(server,_settings, recordFolderViewModels, cancellationToken);
                    }
                    catch
                    {
                        // A failed load drops the previous server's settings, so Apply does not
                        // save them while this server is chosen; the failure is shown once the wait
                        // handle is released.
                        _settings = null;
                        throw;
                    }
                    finally
                    {
                        // Loading flags and the wait handle are reset even when loading throws, so
                        // later reloads are not blocked.
                        VideoArchiveCatalogsVm.IsLoading = false;
                        VideoArchiveCatalogsRecordingVm.IsLoading = false;
                        _initializationFinishedEvent.Set();
                    }
                }, cancellationToken).ContinueWith(
                    task => MessageBoxTask.RunTask(task.Exception.InnerException.Message),
                    TaskContinuationOptions.OnlyOnFaulted);
        }
        #endregion

      
        #region IReleasable
        public void Refresh()
        {
            InitializationData();
        }
        #endregion

       

    }
}
