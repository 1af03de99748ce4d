/*
 * Loads and saves the archive folder and snapshot settings of the server selected in the server
 * list. Each selection change, Initialization or Refresh starts a background load. The load
 * fetches the settings, checks every record folder's access and initializes the catalog, recording
 * and snapshot child view models from them; Apply saves snapshot and record-folder changes. Loads
 * and Apply are serialized by one AutoResetEvent, and a new load cancels the token given to the
 * previous one. Add and delete folder requests from the catalog view model are re-raised to the
 * host, and folder changes go to the recording view model. Node state events for the selected
 * server reach the recording view model through the event producer subscription, which Dispose
 * ends along with the handlers.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Relocations;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.SnapshotArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs;
using System.Windows;
using GARVOLIX.Client;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;
  public class VideoArchiveVm : ViewModelBase, IVideoArchiveVm, ITabHeader, IEventConsumer, IDisposable
  {
    private clArchiveSettings _settings;
    /// <summary>
    /// Starts signalled so the first load runs at once; each load and each Apply waits on it and
    /// sets it again in finally, so only one of them runs at a time.
    /// </summary>
    private readonly AutoResetEvent _initializationFinishedEvent = new AutoResetEvent(true);
    private readonly IListServersControlVm _listServersControl;
    /// <summary>
    /// Token source of the latest load; it is replaced on every load, with the previous one
    /// cancelled first.
    /// </summary>
    private CancellationTokenSource _tokenSource;
    private readonly EventSubscription _eventSubscription;
    private AsyncProgressCommand _applyCommand;

    #region Events

    public event EventHandler<AddFolderDialogEventArgs> OnAddRecordPath;
    public event EventHandler<DeleteFolderDialogEventArgs> OnDeleteRecordPath;

    #endregion


    #region Properties

    private clConfigServer CurrentServer
    {
      get { return _listServersControl.SelectedServer; }
    }

    public IVideoArchiveCatalogsVm VideoArchiveCatalogsVm { get; private set; }
    public IVideoArchiveCatalogsRecordingVm VideoArchiveCatalogsRecordingVm { get; private set; }
    public ISnapshotArchiveVm SnapshotArchiveVm { get; private set; }

    public AsyncProgressCommand ApplyCommand
    {
      get
      {
        // Created once on first get; it can run only while CanApplyCommand is true.
        return _applyCommand ?? (_applyCommand = new AsyncProgressCommand(ApplyInternal, CanApplyCommand));
      }
    }

    #endregion


    #region Constructor & Destructor

    public VideoArchiveVm(IListServersControlVm listServersControlVm, IVideoArchiveCatalogsVm videoArchiveCatalogsVm, 
      IVideoArchiveCatalogsRecordingVm recordingVm, ISnapshotArchiveVm snapshotArchiveVm)
    {
      _listServersControl = listServersControlVm;

      VideoArchiveCatalogsVm = videoArchiveCatalogsVm;
      VideoArchiveCatalogsRecordingVm = recordingVm;
      VideoArchiveCatalogsVm.OnAddRecordPath += VideoArchiveCatalogsVm_OnAddRecordPath;
      VideoArchiveCatalogsVm.OnDeleteRecordPath += VideoArchiveCatalogsVm_OnDeleteRecordPath;
      VideoArchiveCatalogsVm.OnChangeFolder += VideoArchiveCatalogsVm_OnChangeFolder;
      SnapshotArchiveVm = snapshotArchiveVm;
      
      // Subscribes this instance for ConsumeEvent; the subscription lives until Dispose.
      _eventSubscription = EventProducer.Instance.Subscribe(this);
      _listServersControl.OnSelectedServerChanged += _listServersControl_OnSelectedServerChanged;
    }


    #endregion


    #region Private methods

    private void _listServersControl_OnSelectedServerChanged(object sender, EventArgs e)
    {
      InitializationData();
    }

    void VideoArchiveCatalogsVm_OnAddRecordPath(object sender, AddFolderDialogEventArgs e)
    {
      if (OnAddRecordPath != null)
      {
        OnAddRecordPath(this, e);
      }
    }

    private void VideoArchiveCatalogsVm_OnDeleteRecordPath(object sender, DeleteFolderDialogEventArgs e)
    {
      if (OnDeleteRecordPath != null)
      {
        OnDeleteRecordPath(this, e);
      }
    }

    private void VideoArchiveCatalogsVm_OnChangeFolder(object sender, ChangeFolderDialogEventArgs e)
    {
      // Deletes and changes both reach the recording view model through one call, told apart by
      // IsDelete.
      if (VideoArchiveCatalogsRecordingVm == null)
        return;

      VideoArchiveCatalogsRecordingVm.ChangeFolder(e.RecordFolderVm, e.IsDelete);
    }

    /// <summary>
    /// Either pending record-folder edits or a changed snapshot folder enables Apply; inside
    /// ApplyInternal each part is then saved only if its own check still holds.
    /// </summary>
    private bool CanApplyCommand()
    {
      return CanApplyRecordFolderSettings() || SnapshotArchiveVm.CanApply;
    }

    /// <summary>
    /// Can save catalog settings
    /// </summary>
    private bool CanApplyRecordFolderSettings()
    {
      // Null until the first background load has finished, and after a failed load, which keeps
      // Apply off while loading and keeps it from saving an earlier load's settings.
      if (_settings == null)
      {
        return false;
      }

      return VideoArchiveCatalogsVm.IsEdit || VideoArchiveCatalogsRecordingVm.IsEdit;
    }

    private void ApplyInternal()
    {
      // Takes the loads' gate, so Apply waits for a load in progress and a new load waits for
      // Apply: the settings and the child view models saved are always those of one finished load.
      _initializationFinishedEvent.WaitOne();
      try
      {
        //Применяем снимки
        if (SnapshotArchiveVm.CanApply)
        {
          SnapshotArchiveVm.Apply();
        }

        // Применяем папки архива
        if (CanApplyRecordFolderSettings())
        {
          ApplyRecordFolderSettings();
        }
      }
      finally
      {
        _initializationFinishedEvent.Set();
      }
    }
  
    private void ApplyRecordFolderSettings()
    {
      // Every folder loses the default flag first, so afterwards at most the one folder whose Guid
      // matches the chosen default stays marked; if the choice is off or no folder matches, none
      // is marked.
      _settings.RecordFolders.ForEach(mRecordFolder => mRecordFolder.IsDefault = false);

      if (VideoArchiveCatalogsRecordingVm.UseDefaultFolder && VideoArchiveCatalogsRecordingVm.DefaultRecordFolderVm != null)
      {
        var defaultFolder = _settings.RecordFolders.FirstOrDefault(mFolder =>
          mFolder.Guid == VideoArchiveCatalogsRecordingVm.DefaultRecordFolderVm.RecordFolder.Guid);

        if (defaultFolder != null)
        {
          defaultFolder.IsDefault = true;
        }
      }

      _settings.SetEdited();
      _settings.Save();

      // The children are notified only after Save returns, so a save that throws leaves them as
      // they were.
      VideoArchiveCatalogsVm.SavedOk();
      VideoArchiveCatalogsRecordingVm.SetInitValues();
    }

    private void InitializationData()
    {
      // Cancelling the previous token stops a load that has not started yet, since the token is
      // also passed to StartNew, and signals the token that a running load passed to the catalog
      // initialization.
      if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
      {
        _tokenSource.Cancel();
        _tokenSource.Dispose();
        _tokenSource = null;
      }
      _tokenSource = new CancellationTokenSource();
      var cancellationToken = _tokenSource.Token;
      // A load cancelled before it starts ends as cancelled, not faulted, so the continuation
      // shows no message for it.
      System.Threading.Tasks.Task.Factory.StartNew(
        () =>
        {
          _initializationFinishedEvent.WaitOne();
          try
          {
            VideoArchiveCatalogsVm.IsLoading = true;
            VideoArchiveCatalogsRecordingVm.IsLoading = true;
            // The selected server is read when the load runs, not when it was requested, so a
            // queued load uses the latest selection.
            var serverInfo = CurrentServer;
            var serverId = ClientParameters.ConfigurationServerId;
            _settings = clArchiveSettings.GetOrCreate(serverId, serverInfo.Guid);
            RelocateProducer.Instance.UnSubscribeAll();
            // Every folder's access is checked before the child view models are built from the
            // settings.
            foreach (var folder in _settings.RecordFolders)
            {
              folder.CheckAccessible();
            }

            // Order matters: the recording view model needs the folder view models returned by the
            // catalog one, and the snapshot view model gets the same settings for its
            // record-folder check.
            var recordFolderVms = VideoArchiveCatalogsVm.Initialization(_settings, cancellationToken);
            VideoArchiveCatalogsRecordingVm.Initialization(_settings, recordFolderVms);
            SnapshotArchiveVm.Initialization(_settings);
          }
          catch
          {
            // A failed load drops the earlier load's settings, so Apply does not save them while
            // another server is chosen; the failure is shown once the gate is released.
            _settings = null;
            throw;
          }
          finally
          {
            // Runs on success, failure and cancellation, so the loading flags never stay on and
            // the next waiter is released.
            VideoArchiveCatalogsVm.IsLoading = false;
            VideoArchiveCatalogsRecordingVm.IsLoading = false;
            _initializationFinishedEvent.Set();
          }
        }, cancellationToken).ContinueWith(
          task => MessageBoxTask.RunTask(task.Exception.InnerException.Message),
          TaskContinuationOptions.OnlyOnFaulted);
    }

    #endregion


    #region IVideoArchiveSystemControlVm Members

    public void Initialization()
    {
      InitializationData();
    }

    public void PerimeterChanged(clDevice device, PerimeterState state)
    {
      VideoArchiveCatalogsRecordingVm.PerimeterChanged(device, state);
    }

    public void Refresh()
    {
      InitializationData();
    }
    #endregion

    public string Header
    {
      get { return Resources.AppMenuItemListVm_ArchiveSystemSettingsControlVm_FolderParams; }
    }

    public void ConsumeEvent(MarshalObjects.Tasks.Events.EventDataBase eventData)
    {
      eventData.Consume<NodeStateChanged>(OnNodeStateChanged, false);
    }

    private void OnNodeStateChanged(NodeStateChanged eventData)
    {
      // Events for other servers are ignored; only the active flag is passed on.
      if (VideoArchiveCatalogsRecordingVm == null || eventData.ServerId != CurrentServer.ServerId)
      {
        return;
      }

      VideoArchiveCatalogsRecordingVm.OnNodeStateChanged(eventData.IsActive);
    }

    /// <summary>
    /// Undoes each subscription made in the constructor.
    /// </summary>
    public void Dispose()
    {
      _eventSubscription.Dispose();
      _listServersControl.OnSelectedServerChanged -= _listServersControl_OnSelectedServerChanged;
      VideoArchiveCatalogsVm.OnAddRecordPath -= VideoArchiveCatalogsVm_OnAddRecordPath;
      VideoArchiveCatalogsVm.OnDeleteRecordPath -= VideoArchiveCatalogsVm_OnDeleteRecordPath;
      VideoArchiveCatalogsVm.OnChangeFolder -= VideoArchiveCatalogsVm_OnChangeFolder;
    }
  }

}
