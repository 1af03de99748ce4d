/*
 * Loads the selected server's devices, channels, record folders and schedules on a background
 * task. It wraps each channel the current user may see in a channel view model, lets the user copy
 * record settings from the selected channel to all channels or to the visible rows, and saves
 * edited channels when Apply runs. Initialization must be called first: it stores the server list,
 * follows its server changes and starts a load. Each new load cancels the one before it. Perimeter
 * changes and schedule events update the collections afterwards, and Dispose ends the event
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.ConfigArchiveSystem.RecordModesArchiveDialogs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.Client.Schedule;

#pragma warning disable 67

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    /// <summary>
    /// Also receives events through IEventConsumer, so schedule changes made elsewhere show up in
    /// Schedules without a reload.
    /// </summary>
    public class RecordModesViewModel : ViewModelBase, IRecordModesViewModel, IEventConsumer, IDisposable
    {
        #region Fields

        /// <summary>
        /// Subscription made in the constructor with this instance as consumer; it routes events to
        /// ConsumeEvent and is released in Dispose.
        /// </summary>
        private readonly EventSubscription _eventProducer;
        /// <summary>
        /// Stays null until Initialization runs, so Server is null before then.
        /// </summary>
        private IListServersControlVm _listServersControlVm;
        private bool _isLoading;

        /// <summary>
        /// Belongs to the load running now; InitializationData replaces it on every server change.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        private IRecordModeChannelViewModel _selectedChannelViewModel;
        private DelegateCommand _copySelectedChannelsCommand;
        private DelegateCommand _copyToAllChannelsCommand;
        private DelegateCommand _copyPacketSizeAllChannels;
        private DelegateCommand _copyPacketSizeAllChannelsWithFilters;
        private DelegateCommand _copyTypeRecordingStreamAllChannelsWithFilters;
        private DelegateCommand _copyTypeRecordingStreamAllChannels;
        private AsyncProgressCommand _applyCommand;
        private bool _anySchedules;

        #endregion Fields
        
        #region Properties


        public clConfigServer Server
        {
            // Reads the server list's current choice on each access instead of caching it, so it
            // changes as soon as the user picks another server.
            get { return _listServersControlVm != null ? _listServersControlVm.SelectedServer : null; }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            private set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }
        #endregion Properties

        #region PublicFields
        /// <summary>
        /// Rows last passed to SaveVisibleRow, used as the targets of every "selected" or
        /// "WithFilters" copy command. It starts empty, so those commands change nothing until the
        /// view reports its rows.
        /// </summary>
        private List<IRecordModeChannelViewModel> _allChannelsFromVisibleRow = new List<IRecordModeChannelViewModel>();
        public event EventHandler<ChannelsSelectDialogEventArgs> OnChannelsSelectDialogShow;
        
        private AsyncObservableCollection<clDevice> _deviceCollection = new AsyncObservableCollection<clDevice>();
        public AsyncObservableCollection<clDevice> DeviceCollection
        {
            get { return _deviceCollection; }
            private set { _deviceCollection = value; }
        }
        

        private AsyncObservableCollection<clDevice> _selectedItems = new AsyncObservableCollection<clDevice>();
        public AsyncObservableCollection<clDevice> SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                _selectedItems = value;
                RaisePropertyChanged("SelectedItems");
            }
        }


        public AsyncObservableCollection<IRecordModeChannelViewModel> ChannelsCollection { get; set; }

        public IRecordModeChannelViewModel SelectedChannelViewModel
        {
            get { return _selectedChannelViewModel; }
            set
            {
                _selectedChannelViewModel = value;
                RaisePropertyChanged("SelectedChannelViewModel");
            }
        }

        public AsyncObservableCollection<clSchedule> Schedules { get; private set; }
        public bool AnySchedules
        {
            get { return _anySchedules; }
            private set
            {
                _anySchedules = value;
                RaisePropertyChanged("AnySchedules");
            }
        }
        #endregion PublicFields

        #region Comands

        public DelegateCommand CopyToAllChannelsCommand
        {
            // Each command is created on first access and reused afterwards.
            get { return _copyToAllChannelsCommand ?? (_copyToAllChannelsCommand = new DelegateCommand(CopyToAllChannelsInternal)); }
        }

        public DelegateCommand CopySelectedChannelsCommand
        {
            get { return _copySelectedChannelsCommand ?? (_copySelectedChannelsCommand = new DelegateCommand(CopySelectedChannelsInternal)); }
        }
        public DelegateCommand CopyPacketSizeAllChannels
        {
            get { return _copyPacketSizeAllChannels ?? (_copyPacketSizeAllChannels = new DelegateCommand(BeginCopyPacketSizeAllChannels)); }
        }

        public DelegateCommand CopyPacketSizeAllChannelsWithFilters
        {
            get { return _copyPacketSizeAllChannelsWithFilters ?? (_copyPacketSizeAllChannelsWithFilters = new DelegateCommand(StartCopyPacketSizeAllChannelsWithFilters)); }
        }


        public DelegateCommand CopyTypeRecordingStreamAllChannels
        {
            get { return _copyTypeRecordingStreamAllChannels ?? (_copyTypeRecordingStreamAllChannels = new DelegateCommand(StartCopyTypeRecordingStreamAllChannels)); }
        }

        public DelegateCommand CopyTypeRecordingStreamAllChannelsWithFilters
        {
            get { return _copyTypeRecordingStreamAllChannelsWithFilters ?? (_copyTypeRecordingStreamAllChannelsWithFilters = new DelegateCommand(StartCopyTypeRecordingStreamAllChannelsWithFilters)); }
        }

        public AsyncProgressCommand ApplyCommand
        {
            // The command can run only while CanApplyInternal finds at least one edited channel.
            get { return _applyCommand ?? (_applyCommand = new AsyncProgressCommand(ApplyInternal, CanApplyInternal)); }
        }
        #endregion Comands

        #region Ctor
        public RecordModesViewModel()
        {
            _eventProducer = EventProducer.Instance.Subscribe(this);

            ChannelsCollection = new AsyncObservableCollection<IRecordModeChannelViewModel>();
            Schedules = new AsyncObservableCollection<clSchedule>();
        }
        #endregion Ctor

        #region Private Methods

        #region CreateChannels

        private bool CanApplyInternal()
        {
	        // Checks a List copy of the channels, taken with ToList.
	        return ChannelsCollection.ToList().Any(chVm => chVm.IsEdit);
        }
	    private void ApplyInternal()
	    {
            // Only channels flagged IsEdit are saved; the count sets the progress total.
            var vmForSave = ChannelsCollection.ToList().Where(channelVm => channelVm.IsEdit).ToList();
            // Progress is reported as (0, total) first and then as (done, 0) after each channel;
            // for 3 edited channels the calls are (0,3), (1,0), (2,0), (3,0).
            _applyCommand.ExecutingProgress(0, vmForSave.Count());
            // Needs a selected server, because the server id is read here once for all saves.
            string valueServer = Server.ServerId;
            int index = 0;
            foreach (var channelVm in vmForSave)
            {
                // Order per channel: push the view model's values into the channel, mark it
                // edited, save it to the server, then mark it saved.
                channelVm.ApplyChanges();
                channelVm.Channel.SetEdited();
                channelVm.Channel.Save(valueServer);
                channelVm.Channel.SetSavedOK();
                _applyCommand.ExecutingProgress(++index, 0);
            }
	    }
        #endregion

        #region Command

        #region LoadData
        private void InitializationData()
        {
            IsLoading = true;
            // A load still running is cancelled so its task stops at its next check and adds
            // nothing more.
            if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
                _tokenSource = null;
            }
            _tokenSource = new CancellationTokenSource();
            var cancellationToken = _tokenSource.Token;
            // The server is captured now. The token also goes to StartNew, so a load cancelled
            // before its task starts never runs.
            System.Threading.Tasks.Task.Factory.StartNew(() => LoadData(Server, cancellationToken), cancellationToken);
        }
        private void LoadData(clConfigServer server, CancellationToken cancellationToken)
        {
            try
            {
                IsLoading = true;
                // Starts from empty collections each time, so channels from the previous server or
                // an older load are dropped.
                ChannelsCollection.Clear();
                DeviceCollection.Clear();
                Schedules.Clear();
                foreach (var schedule in clSchedule.GetAll())
                {
                    Schedules.Add(schedule);
                }
                AnySchedules = Schedules.Count > 0;
                // An admin sees every channel; other users see only channels whose Guid is in
                // their own channel list.
                bool isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
                List<Guid> allowedChannels = CurrentUserHelper.GetCurrentUser().Channels;
                List<clDevice> devices = clDevice.GetAllFromPerimeter(server.ServerId);
                // Cancellation is checked after each server query, so a load replaced by a newer
                // one stops before it adds anything.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                List<clRecordFolder> recordFolders = clRecordFolder.GetAll(Server);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                var channelShedules = clSchedule.GetChannelsBySchedules(Server);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                foreach (var device in devices)
                {
                    // Checked before each device; devices added before cancellation stay until the
                    // next load clears them.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }
                    AddDeviceToCollection(device, isAdmin, allowedChannels, recordFolders, channelShedules);
                }
            }
            finally 
            {
                // Runs on normal end, on an early return after cancellation and on an exception
                // alike.
                IsLoading = false;
            }
        }

        private void AddDeviceToCollection(clDevice device, bool isAdmin, List<Guid> allowedChannels, List<clRecordFolder> recordFolders, Dictionary<Guid, clSchedule> channelShedules)
        {
            // The device is listed even when the user may see none of its channels.
            DeviceCollection.Add(device);
            var channels = device.Channels.Where(
                c => isAdmin || allowedChannels.Contains(c.Guid)).ToList();
            foreach (var channel in channels)
            {
                // The channel's edited mark is cleared before it is wrapped.
                channel.ResetEdited();
                // The channel uses the first folder that contains it; if no folder does, the first
                // folder overall; with no folders at all, null.
                var recordFolder = recordFolders.FirstOrDefault(
                        rf => rf.Channels.Any(ch => ch.Guid == channel.Guid)) ?? recordFolders.FirstOrDefault();
                // A channel with no schedule entry gets a null schedule.
                clSchedule shedule = channelShedules.ContainsKey(channel.Guid) ? channelShedules[channel.Guid] : null;
                ChannelsCollection.Add(new RecordModeChannelViewModel(channel, recordFolder, shedule));
            }
        }

        #endregion

        public void CopyToAllChannelsInternal()
        {
            // Copies nothing without a selected channel; otherwise the schedule and record mode go
            // to every channel, the selected one included.
            if (SelectedChannelViewModel == null)
                return;

            foreach (IRecordModeChannelViewModel viewModel in ChannelsCollection)
            {
                viewModel.SelectedSchedule = SelectedChannelViewModel.SelectedSchedule;
                viewModel.SelectedRecordMode = SelectedChannelViewModel.SelectedRecordMode;
            }
        }

        public void CopySelectedChannelsInternal()
        {
            // Same copy as CopyToAllChannelsInternal, but only onto the rows last given to
            // SaveVisibleRow.
            if (_allChannelsFromVisibleRow == null || SelectedChannelViewModel == null)
                return;
            foreach (IRecordModeChannelViewModel viewModel in _allChannelsFromVisibleRow)
            {
                viewModel.SelectedSchedule = SelectedChannelViewModel.SelectedSchedule;
                viewModel.SelectedRecordMode = SelectedChannelViewModel.SelectedRecordMode;
            }
        }


        private void BeginCopyPacketSizeAllChannels()
        {
            if (SelectedChannelViewModel == null)
                return;
            foreach (IRecordModeChannelViewModel viewModel in ChannelsCollection)
            {
                // Every channel gets the selected channel's packet size.
                viewModel.RecordingPacketSize = SelectedChannelViewModel.RecordingPacketSize;
            }
        }

        private void StartCopyPacketSizeAllChannelsWithFilters()
        {
            if (_allChannelsFromVisibleRow == null || SelectedChannelViewModel == null)
                return;
            foreach (IRecordModeChannelViewModel viewModel in _allChannelsFromVisibleRow)
            {
                viewModel.RecordingPacketSize = SelectedChannelViewModel.RecordingPacketSize;
            }
        }

        private void StartCopyTypeRecordingStreamAllChannels()
        {
            if (SelectedChannelViewModel == null)
                return;

            // Yields a channel once for each of its streams whose Type matches the selected
            // channel's recordable stream type. A channel with no matching stream is skipped, and
            // one with two matching streams gets ApplyRecordStreamChanges twice.
            foreach (var channels in
                from channelsDest in ChannelsCollection from streamTypeViewModel in
                    channelsDest.Channel.Streams.Where(
                        (streamTypeViewModel) => streamTypeViewModel.Type == SelectedChannelViewModel.RecordableStream.StreamType) select
                    channelsDest)
            {
                channels.ApplyRecordStreamChanges(SelectedChannelViewModel.RecordableStream);
            }
        }

        private void StartCopyTypeRecordingStreamAllChannelsWithFilters()
        {
            if (_allChannelsFromVisibleRow == null || SelectedChannelViewModel == null)
                return;

            // Same stream match as StartCopyTypeRecordingStreamAllChannels, limited to the visible
            // rows.
            foreach (var channels in
                from channelsDest in _allChannelsFromVisibleRow from streamTypeViewModel in
                    channelsDest.Channel.Streams.Where(
                        (streamTypeViewModel) => streamTypeViewModel.Type == SelectedChannelViewModel.RecordableStream.StreamType) select
                    channelsDest)
            {
                channels.ApplyRecordStreamChanges(SelectedChannelViewModel.RecordableStream);
            }
        }
        /// <summary>
        /// Keeps the list reference the view passes in; passing null makes the visible-row commands
        /// return at once.
        /// </summary>
        public void SaveVisibleRow(List<IRecordModeChannelViewModel> findVisibleRow)
        {
            _allChannelsFromVisibleRow = findVisibleRow;
        }

        public void Initialization(IListServersControlVm listServersControlVm)
        {
            _listServersControlVm = listServersControlVm;
            // Removing before adding keeps one handler when Initialization is called again with
            // the same server list.
            _listServersControlVm.OnSelectedServerChanged -= _listServersControl_OnSelectedServerChanged;
            _listServersControlVm.OnSelectedServerChanged += _listServersControl_OnSelectedServerChanged;
            // Starts the first load for whichever server is already selected.
            InitializationData();
        }
        #endregion Command

        #region Events
        private void _listServersControl_OnSelectedServerChanged(object sender, EventArgs e)
        {
            InitializationData();
        }
        #endregion

        /// <summary>
        /// A device change is ignored unless a server is selected, the device belongs to that
        /// server by id, and the device is found in the database for that server.
        /// </summary>
        public void PerimeterChanged(clDevice device, PerimeterState state)
        {
            var server = Server;
            if (server == null ||
                !string.Equals(server.ServerId, device.Server.ServerId) ||
                clDevice.GetByGuidFromBd(device.Guid, server.ServerId) == null
                )
                return;
            if (state == PerimeterState.Enter)
            {
                // On Enter, the permissions, folders and schedule map are read again and the one
                // device is added as a full load would add it.
                bool isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
                List<Guid> allowedChannels = CurrentUserHelper.GetCurrentUser().Channels;

                List<clRecordFolder> recordFolders = clRecordFolder.GetAll(Server);

                var channelShedules = clSchedule.GetChannelsBySchedules(Server);
                AddDeviceToCollection(device, isAdmin, allowedChannels, recordFolders, channelShedules);
            }
            else if (state == PerimeterState.Leave)
            {

                // On Leave, the device is removed from the list and so is each channel view model
                // whose channel matches one of the device's channels.
                var dev = DeviceCollection.FirstOrDefault(dev2 => dev2.Equals(device));
                if (dev != null)
                {
                    DeviceCollection.Remove(device);
                }
                foreach (var channel in device.Channels)
                {
                    var item = ChannelsCollection.FirstOrDefault(ch => ch.Channel.Equals(channel));
                    if (item != null)
                    {
                        ChannelsCollection.Remove(item);
                    }
                }
            }
        }
        public void Refresh()
        {
        }
        #endregion Private Methods

        /// <summary>
        /// Every event is passed on; ConsumeScheduleChanged ignores any that are not schedule
        /// changes.
        /// </summary>
        public void ConsumeEvent(EventDataBase eventData)
        {
            ConsumeScheduleChanged(eventData);
        }

        private void ConsumeScheduleChanged(EventDataBase eventData)
        {
            var eventScheduleChanged = eventData as ScheduleChanged;
            // Events dated before the application started are ignored, as are events with no
            // schedule.
            if (eventScheduleChanged == null || eventScheduleChanged.Schedule == null ||
                GARVOLIX.TaskClient.Core.ClientParameters.StartDateApplication > eventScheduleChanged.Date)
                return;
            var mSchedule = eventScheduleChanged.Schedule;
            var schedule = new GARVOLIX.Client.Schedule.clSchedule(eventScheduleChanged.Schedule);
            // A matching schedule is found with clSchedule.Equals on a new schedule built from the
            // event's data.
            var exist = Schedules.FirstOrDefault(sc => sc.Equals(schedule));
            // A new schedule is added only if it is not listed yet, and AnySchedules is refreshed
            // afterwards. The add runs through the UI dispatcher.
            if (mSchedule.IsCreated && exist == null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        Schedules.Add(schedule);
                        AnySchedules = Schedules.Count > 0;
                    });
            }
            else if (mSchedule.IsEdited && exist != null)
            {
                // An edit copies only the name, and it does so on the calling thread.
                exist.Name = schedule.Name;
            }
            else if (mSchedule.IsDeleted && exist != null)
            {
                // A deletion is applied through the UI dispatcher, and AnySchedules is refreshed
                // with it.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Schedules.Remove(exist);
                    AnySchedules = Schedules.Count > 0;
                });
            }
        }

        public void Dispose()
        {
            // Ends the subscription, after which no more events reach this instance.
            _eventProducer.Dispose();
        }
    }
}
