/*
 * View models for configuring recording archive catalogs. StreamTypeVm pairs a device stream type
 * with an availability flag and gives it a localized title. VideoArchiveCatalogsRecordingVm keeps
 * one collection of record folder view models and shows it through two filtered views, real and
 * non-real folders. It tracks which folder is the default and compares it with a snapshot to
 * report edits. It keeps each channel's recording and pre-recording status text in step with
 * events from the RecordingChannelServers singleton; call Initialization to load, and Dispose to
 * detach from that singleton.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.RecordingChannels;
using GARVOLIX.TaskClient.RecordingChannels.RecordingChannelEventArgs;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using DevExpress.Xpf.Mvvm;
using DevExpress.Xpf.Editors.Helpers;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
  
    /// <summary>
    /// Wraps a stream type that cannot change after construction, plus an availability flag that
    /// controls can bind to.
    /// </summary>
    public class StreamTypeVm : ViewModelBase
    {
        private readonly MarshalObjects.Marshal.Device.MarshalStreamTypes _streamType;
        private bool _isAvaliable;

        public StreamTypeVm(GARVOLIX.MarshalObjects.Marshal.Device.MarshalStreamTypes streamType, bool isAvaliable)
        {
            _streamType = streamType;
            _isAvaliable = isAvaliable;
        }

        public MarshalObjects.Marshal.Device.MarshalStreamTypes StreamType { get { return _streamType; } }

        /// <summary>
        /// Unlike IsLoading, the setter notifies on every assignment, even when the value is the
        /// same.
        /// </summary>
        public bool IsAvaliable
        {
            get { return _isAvaliable; }
            set
            { 
                _isAvaliable = value;
                // ReSharper disable once ExplicitCallerInfoArgument
                RaisePropertyChanged(() => IsAvaliable);
            }
        }
        /// <summary>
        /// Returning the title lets any control that displays the object through ToString show the
        /// localized name.
        /// </summary>
        public override string ToString()
        {
            return GetTitleString();
        }

        public string GetTitleString()
        {

            // Five known stream types map to resource strings; any other enum value falls through
            // to the switch's end.
            switch (StreamType)
            {
                case MarshalObjects.Marshal.Device.MarshalStreamTypes.MainStream:
                    return Resources.StreamTypeVm_MainStreamTitle;
                case MarshalObjects.Marshal.Device.MarshalStreamTypes.ExtraStream1:
                    return Resources.StreamTypeVm_ExtraStream1Title;
                case MarshalObjects.Marshal.Device.MarshalStreamTypes.ExtraStream2:
                    return Resources.StreamTypeVm_ExtraStream2Title;
                case MarshalObjects.Marshal.Device.MarshalStreamTypes.ExtraStream3:
                    return Resources.StreamTypeVm_ExtraStream3Title;
                case MarshalObjects.Marshal.Device.MarshalStreamTypes.JpgSnapshot:
                    return Resources.StreamTypeVm_JpgSnapshotTitle;
            }

            // Fallback for an unlisted stream type: the enum member name, not a localized title.
            return StreamType.ToString();
        }
    }
    
    public class VideoArchiveCatalogsRecordingVm : ViewModelBase, IVideoArchiveCatalogsRecordingVm, IDisposable
    {
        #region Fields

        /// <summary>
        /// Current default folder; it can be null when no real folder exists or when a saved
        /// default Guid matched nothing.
        /// </summary>
        private IRecordFolderVm _defaultRecordFolderVm;
        
        /// <summary>
        /// Single source shared by both collection views, so an add or remove here shows up in
        /// whichever view's filter accepts the item.
        /// </summary>
        private readonly AsyncObservableCollection<IRecordFolderVm> _recordFoldersVms =
            new AsyncObservableCollection<IRecordFolderVm>();
        private AsyncObservableCollection<IRecordFolderVm> RecordFoldersVms { get { return _recordFoldersVms; } }

        private bool _isLoading;
        private bool _useDefaultFolder;
        private readonly IRecordingChannelServers _recordingChannelServers = RecordingChannelServers.Instance;
        #endregion

        /// <summary>
        /// Has no notification of its own; bindings only refresh when RefreshDefaultFolder raises
        /// it, so any change to the collection should pass through that method.
        /// </summary>
        public bool HasAnyFolders
        {
            get
            {
                return RecordFoldersVms.Any(folder => folder.IsRealFolder);
            }
        }
        public VideoArchiveCatalogsRecordingVm()
        {
            // The singleton holds these handlers, and with them this instance, until Dispose
            // removes them.
            _recordingChannelServers.OnRecordingChannelChanged += _recordingChannelServers_OnRecordingChannelChanged;
            _recordingChannelServers.OnPreRecordingChannelChanged += _recordingChannelServers_OnPreRecordingChannelChanged;

            // Both views read the same collection and split it on IsRealFolder, so each folder
            // appears in exactly one of them.
            _realFoldersView.Filter += _realFoldersView_Filter;
            _realFoldersView.Source = RecordFoldersVms;

            _detachedFoldersView.Filter += _detachedFoldersView_Filter;
            _detachedFoldersView.Source = RecordFoldersVms;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these views already exist when
        /// the constructor wires them up.
        /// </summary>
        private readonly CollectionViewSource _realFoldersView = new CollectionViewSource();
        private readonly CollectionViewSource _detachedFoldersView = new CollectionViewSource();

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                // Notifies only on a real change, so repeated identical sets raise nothing.
                if (_isLoading != value)
                {
                    _isLoading = value;
                    // ReSharper disable once ExplicitCallerInfoArgument
                    RaisePropertyChanged(() => IsLoading);
                }
            }
        }
        
        

        /// <summary>
        /// Snapshot taken by SetInitValues, which IsEdit compares against.
        /// </summary>
        private bool _initUseDefaultFolder;
        private IRecordFolderVm _initDefaultRecordFolderVm;

        public bool IsEdit
        {
            // Compares folder view models by reference. Example: loaded with UseDefaultFolder
            // true, the user clears it, so IsEdit is true. Nothing raises a change notification
            // for it, so callers must query it.
            get { return (_initUseDefaultFolder != UseDefaultFolder) || ((_initDefaultRecordFolderVm != DefaultRecordFolderVm)); }
        }

        public ICollectionView RealRecordFolders { get { return _realFoldersView.View; } }
        public ICollectionView DetachedRecordFolders { get { return _detachedFoldersView.View; } }

        
        public IRecordFolderVm DefaultRecordFolderVm
        {
            get { return _defaultRecordFolderVm; }
            // Always notifies and fires OnSelectedDefaultFolder, including for null or an
            // unchanged value.
            set
            {
                    _defaultRecordFolderVm = value;
                    // ReSharper disable once ExplicitCallerInfoArgument
                    RaisePropertyChanged(() => DefaultRecordFolderVm);
                    if (OnSelectedDefaultFolder != null)
                    {
                        OnSelectedDefaultFolder(this, EventArgs.Empty);
                    } 
            }
        }

        public bool UseDefaultFolder
        {
            get { return _useDefaultFolder; }
            // Notifies on every set, with no equality check.
            set { _useDefaultFolder = value;
            // ReSharper disable once ExplicitCallerInfoArgument
            RaisePropertyChanged(() => UseDefaultFolder); }
        }
        #region External methods

        public event EventHandler OnSelectedDefaultFolder;
        
        /// <summary>
        /// Non-real folders pass this filter; the real-folder filter below accepts the opposite
        /// set.
        /// </summary>
        private void _detachedFoldersView_Filter(object sender, FilterEventArgs e)
        {
            var rfVm = e.Item as IRecordFolderVm;

            if (rfVm != null)
            {
                e.Accepted = !rfVm.IsRealFolder;
            }
        }

        private void _realFoldersView_Filter(object sender, FilterEventArgs e)
        {
            var rfVm = e.Item as IRecordFolderVm;

            if (rfVm != null)
            {
                e.Accepted = rfVm.IsRealFolder;
            }
        }
        /// <summary>
        /// Order matters. Folders are loaded, and RefreshDefaultFolder picks a fallback default. A
        /// saved default Guid then overrides it, which can set the default to null while
        /// UseDefaultFolder is true. The snapshot is taken after that, so IsEdit starts false. The
        /// finally block clears IsLoading even if a step throws.
        /// </summary>
        public void Initialization(clArchiveSettings settings, List<IRecordFolderVm> recordFolders)
        {
            try
            {
                IsLoading = true;
                RecordFoldersVms.Clear();
                RecordFoldersVms.AddRange(recordFolders);
                
                UseDefaultFolder = false;
                // Writing the field skips the setter's notification and event, and clears the
                // previous default so RefreshDefaultFolder chooses again.
                _defaultRecordFolderVm = null;
                RefreshDefaultFolder();

                if ((settings != null) && (settings.DefaultRecordFolder != null))
                {
                    DefaultRecordFolderVm =
                                   RecordFoldersVms.FirstOrDefault(rf => rf.RecordFolder.Guid == settings.DefaultRecordFolder.Guid);
                    UseDefaultFolder = true;
                }
                       
                SetInitValues();

                UpdateRecordStatus();
                foreach (var recordFolderVm in RecordFoldersVms)
                {
                    recordFolderVm.CountRecordedChannelsDevices();
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

         /// <summary>
         /// Public so a caller can re-baseline after saving, which makes IsEdit false again.
         /// </summary>
         public void SetInitValues()
        {
            _initDefaultRecordFolderVm = DefaultRecordFolderVm;

            _initUseDefaultFolder = UseDefaultFolder;
        }

         /// <summary>
         /// Adding ignores a folder whose Path matches one already loaded. Deleting clears the
         /// default if the Guids match, then moves the removed folder's channels into the first
         /// non-real folder. First throws InvalidOperationException if no such folder exists.
         /// </summary>
         public void ChangeFolder(IRecordFolderVm recordFolderVm, bool isDelete)
         {
             IRecordFolderVm rfVm;

             if (isDelete == false)
             {
                 rfVm = RecordFoldersVms.FirstOrDefault(rfVm1 => rfVm1.RecordFolder.Path == recordFolderVm.Path);

                 if (rfVm == null)
                 {
                     RecordFoldersVms.Add(recordFolderVm);
                 }
             }
            else
            {
                if ((DefaultRecordFolderVm != null) && (recordFolderVm.RecordFolder.Guid == DefaultRecordFolderVm.RecordFolder.Guid))
                {
                    DefaultRecordFolderVm = null;
                    UseDefaultFolder = false;
                }

                RecordFoldersVms.Remove(recordFolderVm);

                RecordFoldersVms.First(folder => !folder.IsRealFolder).MergeChannels(recordFolderVm.RecordFolder.Channels);
            }

             // Runs after both branches so HasAnyFolders refreshes and a deleted default is
             // replaced by a fallback.
             RefreshDefaultFolder();
         }

         /// <summary>
         /// Passes the node's active state on to every folder view model.
         /// </summary>
         public void OnNodeStateChanged(bool isActive)
         {
             foreach (var recordFolderVm in RecordFoldersVms)
             {
                 recordFolderVm.OnNodeStateChanged(isActive);
             }
         }
        #endregion

        #region Internal methods
        /// <summary>
        /// При отсутствии каталога по умолчанию, первый каталог считается каталогом по умолчанию.
        /// </summary>
        private void RefreshDefaultFolder()
        {
            // ReSharper disable ExplicitCallerInfoArgument
            RaisePropertyChanged(() => HasAnyFolders);
            // ReSharper restore ExplicitCallerInfoArgument
            if (DefaultRecordFolderVm == null)
            {
                // Preference order: a folder flagged IsDefault, then the first real folder, else
                // null. Example: [A real, B real IsDefault] gives B; without the flag it gives A.
                IRecordFolderVm folder = RecordFoldersVms.FirstOrDefault(folder1 => folder1.RecordFolder.IsDefault);

                if (folder == null)
                {
                    folder = RecordFoldersVms.FirstOrDefault(folder1 => folder1.IsRealFolder);
                }

                DefaultRecordFolderVm = folder;
            }
        }

        /// <summary>
        /// Обновление статуса записи у каналов.
        /// </summary>
        private void UpdateRecordStatus()
        {
            // ToList copies the folder list and each channel list, so the loops run over snapshots
            // rather than the live collections.
            foreach (var recordFolder in _recordFoldersVms.ToList())
            {
                foreach (clChannel channel in recordFolder.RecordFolder.Channels.ToList())
                {
                    var isRecording = RecordingChannelServers.Instance.IsAnyTypeRecording(channel.Server.ServerId, channel.Guid);
                    SetRecordStatus(isRecording, channel);

                    var isPreRecording = RecordingChannelServers.Instance.IsPreRecording(channel.Server.ServerId, channel.Guid);
                    SetPreRecordStatus(isPreRecording, channel);
                }
            }
        }

        /// <summary>
        /// A non-empty list means the server reports at least one recording type for the channel.
        /// </summary>
        private List<MarshalRecordEventType> GetRecordTypes(clChannel channel)
        {
            return _recordingChannelServers.GetTypes(channel.Server.ServerId, channel.Guid);
        }

        /// <summary>
        /// Events that are null or dated before the client started are ignored. The status comes
        /// from the server's current type list, not the event payload, and only the first folder
        /// containing the channel Guid is updated and recounted.
        /// </summary>
        private void _recordingChannelServers_OnRecordingChannelChanged(object sender, RecordingChannelChangedEventArgs e)
        {
            var channelRecordEvent = e.EventChanged;

            if ((channelRecordEvent == null) || (ClientParameters.StartDateApplication > channelRecordEvent.Date))
            {
                return;
            }

            foreach (var recordFolderVm in _recordFoldersVms)
            {
                clChannel channel = recordFolderVm.RecordFolder.Channels.FirstOrDefault(ch => ch.Guid == channelRecordEvent.ChannelGuid);
                if (channel != null)
                {
                    SetRecordStatus(GetRecordTypes(channel).Count > 0, channel);
                    recordFolderVm.CountRecordedChannelsDevices();
                    return;
                }
            }
        }

        /// <summary>
        /// Unlike the recording handler, this uses the event's IsRecord flag directly and does not
        /// recount the folder.
        /// </summary>
        private void _recordingChannelServers_OnPreRecordingChannelChanged(object sender, RecordingChannelChangedEventArgs e)
        {
            var channelRecordEvent = e.EventChanged;

            if ((channelRecordEvent == null) || (ClientParameters.StartDateApplication > channelRecordEvent.Date))
            {
                return;
            }

            foreach (var recordFolderVm in _recordFoldersVms)
            {
                clChannel channel = recordFolderVm.RecordFolder.Channels.FirstOrDefault(ch => ch.Guid == channelRecordEvent.ChannelGuid);
                if (channel != null)
                {
                    SetPreRecordStatus(channelRecordEvent.IsRecord, channel);
                    return;
                }
            }
        }

        /// <summary>
        /// On Remove, the device's channels move to a fallback folder and their status is reset
        /// from each channel. On Add, every folder holding any channel of the device drops that
        /// device's channels. Other states do nothing.
        /// </summary>
        public void PerimeterChanged(clDevice device, PerimeterState state)
        {
            if (state == PerimeterState.Remove)
            {
                RelocateToDefaultFolder(device.Channels);

                foreach (clChannel channel in device.Channels)
                {
                    SetRecordStatus(channel.IsRecording(), channel);
                }
            }
            else if (state == PerimeterState.Add)
            {
                // Matches folders by DeviceGuid but removes the device's full channel list from
                // each match.
                _recordFoldersVms
                    .Where(rfVm => rfVm.RecordFolder.Channels.Any(ch => ch.DeviceGuid == device.Guid))
                    .ForEach(rf => rf.RemoveChannels(device.Channels));
            }
        }

        private void SetRecordStatus(bool isRecorded, clChannel channel)
        {
            // Status is stored as display text taken from resources, not as a flag.
            channel.IsRecordedStatus = isRecorded ? Resources.Recording : Resources.NotRecording;
        }

        private void SetPreRecordStatus(bool isRecorded, clChannel channel)
        {
            channel.IsPreRecordedStatus = isRecorded ? Resources.Recording : Resources.NotRecording;
        }

        /// <summary>
        /// Переносит каналы на каталог по умолчанию
        /// </summary>
        private void RelocateToDefaultFolder(IEnumerable<clChannel> channels)
        {
            // The chosen default is used only while UseDefaultFolder is on; otherwise the channels
            // go to a detached folder.
            if ((DefaultRecordFolderVm != null) && (UseDefaultFolder))
            {
                DefaultRecordFolderVm.MergeChannels(channels);
            }
            else
            {
                // Selects by concrete type DetachedRecordFolderVm, unlike ChangeFolder's
                // IsRealFolder test. If none exists, the channels are not merged anywhere.
                var folder = RecordFoldersVms.OfType<DetachedRecordFolderVm>().FirstOrDefault();

                if (folder != null)
                {
                    folder.MergeChannels(channels);
                }
            }
        }
        /// <summary>
        /// Only unsubscribes from the singleton; the folder collection and the views stay as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            _recordingChannelServers.OnRecordingChannelChanged -= _recordingChannelServers_OnRecordingChannelChanged;
            _recordingChannelServers.OnPreRecordingChannelChanged -= _recordingChannelServers_OnPreRecordingChannelChanged;
        }
        #endregion
    }
}
