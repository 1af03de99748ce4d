/*
 * Loads the devices and channels of the server selected in the server list, keeping only channels
 * that have an assigned record folder and that the user may see, and wraps each one in a channel
 * view model with its folder and schedule. The user can copy the schedule and record mode of the
 * single selected row to every row, or to a saved set of visible rows; these edits stay in memory
 * until the apply command saves each edited channel and reports progress. Each load runs on a
 * background task, and a shared CancellationTokenSource cancels the previous load. A load starts
 * on Initialization, on a server change and on a schedule deletion. Perimeter calls add or remove
 * a single device without a full reload, and schedule-change events keep Schedules up to date.
 * Dispose detaches both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
    /// <summary>
    /// Archive record-mode tab: it owns the device, channel and schedule collections and the
    /// commands that edit and save them.
    /// </summary>
    public class ContinuousRecordModeVm : ViewModelBase, IEventConsumer, IContinuousRecordModeVm, ITabHeader, IDisposable
    {
        #region events

        public event EventHandler<ChannelsSelectDialogEventArgs> OnChannelsSelectDialogShow;

        #endregion

        #region fields

        /// <summary>
        /// Subscription created in the constructor from EventProducer.Instance; disposing it in
        /// Dispose stops ConsumeEvent calls to this instance.
        /// </summary>
        private readonly EventSubscription _eventProducer;

        /// <summary>
        /// Source of the current server for Server, and of the OnSelectedServerChanged event that
        /// starts a reload.
        /// </summary>
        private readonly IListServersControlVm _listServersControlVm;

        /// <summary>
        /// Set to true when a load is requested and back to false in the finally block of LoadData.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Источник токенов для отмены потоков.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// Row whose schedule and record mode both copy commands use as the source.
        /// </summary>
        private IContinuousRecordModeChannelVm _selectedChannelViewModel;

        /// <summary>
        /// Command for copy schedules channels
        /// </summary>
        private DelegateCommand _copySelectedChannelsCommand;

        /// <summary>
        /// Command for copy schedules all channels
        /// </summary>
        private DelegateCommand _copyToAllChannelsCommand;

        /// <summary>
        /// Команда применения всех изменений.
        /// </summary>
        private AsyncProgressCommand _applyCommand;

        /// <summary>
        /// Cached Schedules.Count &gt; 0, recomputed wherever Schedules is refilled or grows.
        /// </summary>
        private bool _anySchedules;

        /// <summary>
        /// Все каналы из выделенных ячеек в таблице.
        /// </summary>
        private List<IContinuousRecordModeChannelVm> _allChannelsFromVisibleRow = new List<IContinuousRecordModeChannelVm>();

        /// <summary>
        /// Devices shown for the current server, cleared at the start of each load.
        /// </summary>
        private AsyncObservableCollection<clDevice> _deviceCollection = new AsyncObservableCollection<clDevice>();

        /// <summary>
        /// Grid selection; CanExecuteOnSingleRow counts its items.
        /// </summary>
        private ObservableCollection<IContinuousRecordModeChannelVm> _selectedItems =
            new ObservableCollection<IContinuousRecordModeChannelVm>();

        #endregion

        #region properties

        public clConfigServer Server
        {
            // Read each time, so it follows the server list's current selection rather than a
            // copy.
            get { return _listServersControlVm != null ? _listServersControlVm.SelectedServer : null; }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            private set
            {
                // Skips the change notification when the value does not change.
                if (_isLoading == value) return;
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public AsyncObservableCollection<clDevice> DeviceCollection
        {
            get { return _deviceCollection; }
            private set { _deviceCollection = value; }
        }

        public ObservableCollection<IContinuousRecordModeChannelVm> SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                // Always raises the notification, even when the same instance is assigned.
                _selectedItems = value;
                RaisePropertyChanged(() => SelectedItems);
            }
        }

        /// <summary>
        /// Explicit interface members forward to the public properties, so both views share one
        /// backing value.
        /// </summary>
        IContinuousRecordModeChannelVm IContinuousRecordModeVm.SelectedChannelViewModel { get { return SelectedChannelViewModel; } set { SelectedChannelViewModel = value; } }

        AsyncObservableCollection<IContinuousRecordModeChannelVm> IContinuousRecordModeVm.ChannelsCollection { get { return ChannelsCollection; } set { ChannelsCollection = value; } }

        /// <summary>
        /// Channel rows, one per channel that passes the filter in AddDeviceToCollection; cleared
        /// on each load.
        /// </summary>
        public AsyncObservableCollection<IContinuousRecordModeChannelVm> ChannelsCollection { get; set; }

        /// <summary>
        /// Selected schedule for all channels
        /// </summary>
        public IContinuousRecordModeChannelVm SelectedChannelViewModel
        {
            get { return _selectedChannelViewModel; }
            set
            {
                _selectedChannelViewModel = value;
                RaisePropertyChanged(() => SelectedChannelViewModel);
            }
        }

        /// <summary>
        /// Коллекция расписаний активных.
        /// </summary>
        public AsyncObservableCollection<clSchedule> Schedules { get; private set; }

        /// <summary>
        /// Bound flag; LoadData and ConsumeScheduleChanged are the only places that set it.
        /// </summary>
        public bool AnySchedules
        {
            get { return _anySchedules; }
            private set
            {
                _anySchedules = value;
                RaisePropertyChanged(() => AnySchedules);
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Команда копирования параметров записи на все каналы.
        /// </summary>
        public DelegateCommand CopyToAllChannelsCommand
        {
            get
            {
                // Created lazily on first access; like CopySelectedChannelsCommand, it is enabled
                // only while exactly one row is selected.
                return _copyToAllChannelsCommand ??
                       (_copyToAllChannelsCommand = new DelegateCommand(CopyToAllChannelsInternal, CanExecuteOnSingleRow));
            }
        }

        /// <summary>
        /// Команда копирования на определенные каналы.
        /// </summary>
        public DelegateCommand CopySelectedChannelsCommand
        {
            get
            {
                return _copySelectedChannelsCommand ??
                       (_copySelectedChannelsCommand = new DelegateCommand(CopySelectedChannelsInternal, CanExecuteOnSingleRow));
            }
        }

        /// <summary>
        /// Команда применения всех изменений.
        /// </summary>
        public AsyncProgressCommand ApplyCommand
        {
            get
            {
                // Enabled while at least one channel row reports IsEdit.
                return _applyCommand ??
                       (_applyCommand = new AsyncProgressCommand(ApplyInternal, CanApplyInternal));
            }
        }

        #endregion

        #region constructors

        public ContinuousRecordModeVm(IListServersControlVm listServersControlVm)
        {
            _listServersControlVm = listServersControlVm;
            // Every change of the selected server reloads all data; the handler is removed in
            // Dispose.
            _listServersControlVm.OnSelectedServerChanged += _listServersControl_OnSelectedServerChanged;

            _eventProducer = EventProducer.Instance.Subscribe(this);

            // Created before any load, so bindings and event handlers never see null collections.
            ChannelsCollection = new AsyncObservableCollection<IContinuousRecordModeChannelVm>();
            Schedules = new AsyncObservableCollection<clSchedule>();
        }

        #endregion

        #region methods

        private bool CanApplyInternal()
        {
            // Runs Any over a list copy instead of the live collection.
            var list = ChannelsCollection.ToList();
            return list.Any(chVm => chVm.IsEdit);
        }

        private void ApplyInternal()
        {
            // Progress runs from 0 to the number of edited rows; with 3 edited rows it reports 0,
            // then 1, 2 and 3 after each save.
            var vms = ChannelsCollection.ToList().Where(channelVm => channelVm.IsEdit).ToList();
            _applyCommand.ExecutingProgress(0, vms.Count());

            var i = 0;
            foreach (var vm in vms)
            {
                // The view model's selections go to the channel first, then the channel is marked
                // edited, saved and marked saved, in that order.
                vm.ApplyChanges();
                vm.Channel.SetEdited();
                vm.Channel.Save();
                vm.Channel.SetSavedOK();

                // Заполняет progress bar.
                _applyCommand.ExecutingProgress(++i);
            }

        }

        /// <summary>
        /// Инициализация параметров.
        /// </summary>
        private void InitializationData()
        {
            // Set here, before the task starts, so the view shows loading at once.
            IsLoading = true;

            // Сбрасывает операцию по регулярной загрузке данных из базы данных. 
            if (_tokenSource != null && (!_tokenSource.IsCancellationRequested))
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
            }

            // Each load gets a fresh source, and the token is copied into a local so the task
            // checks its own token and not a later one.
            _tokenSource = new CancellationTokenSource();
            var cancellationToken = _tokenSource.Token;

            // Server is read here, at start time; a token cancelled before the task is scheduled
            // keeps it from running.
            System.Threading.Tasks.Task.Factory.StartNew(() => LoadData(Server, cancellationToken), cancellationToken);
        }

        private void ReloadAll()
        {
            // Full reload, used when a schedule is deleted.
            InitializationData();
        }

        private void LoadData(clConfigServer server, CancellationToken cancellationToken)
        {
            try
            {
                IsLoading = true;

                // Old rows are removed before any database call, so an early cancel leaves the
                // collections empty or partly filled.
                DeviceCollection.Clear();
                ChannelsCollection.Clear();

                // Schedules come from the whole database and are not limited to the server.
                Schedules.ReplaceRange(clSchedule.GetAll());
                AnySchedules = Schedules.Count > 0;

                var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
                var allowedChannels = CurrentUserHelper.GetCurrentUser().Channels;

                var configServerId = ClientParameters.ConfigurationServerId;
                var devices = clDevice.GetAllFromBd(configServerId, server.ServerId);
                // Cancellation is checked after each database query and before each device, and
                // the finally block still clears IsLoading.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                var recordFolders = clRecordFolder.GetAll(configServerId, Server.Guid);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                var channelShedules = clSchedule.GetChannelsBySchedules(configServerId, Server.Guid);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                foreach (var device in devices)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    AddDeviceToCollection(device, isAdmin, allowedChannels, recordFolders, channelShedules);
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// The device is always added to DeviceCollection, even when none of its channels pass the
        /// filter.
        /// </summary>
        private void AddDeviceToCollection(clDevice device, bool isAdmin, List<Guid> allowedChannels, List<clRecordFolder> recordFolders, Dictionary<Guid, clSchedule> channelShedules)
        {
            DeviceCollection.Add(device);

            // Admins see every channel, other users only channels whose Guid is in their allowed
            // list, and channels without a record folder are skipped. Example: a non-admin allowed
            // A and B, where B has no folder and C is not allowed, gets a row only for A.
            var channels = device.Channels.Where(c => (isAdmin || allowedChannels.Contains(c.Guid)) &&
                                                        c.AssignedRecordFolderGuid != null)
                                            .ToList();

            foreach (var channel in channels)
            {
                // Clears the edit flag so freshly loaded channels do not enable the apply command.
                channel.ResetEdited();
                // Value is safe here because the filter excluded null folder Guids; the folder is
                // null if no loaded folder matches.
                var recordFolder = recordFolders.FirstOrDefault(rf => rf.Guid == channel.AssignedRecordFolderGuid.Value);
                // A channel with no entry in the schedule map gets a null schedule.
                var schedule = channelShedules.ContainsKey(channel.Guid) ? channelShedules[channel.Guid] : null;
                ChannelsCollection.Add(new ContinuousRecordModeChannelVm(channel, recordFolder, schedule));
            }
        }

        /// <summary>
        ///  Копирование настроек записи в сессии (без сохранения в БД) на все каналы таблицы.
        /// </summary>
        public void CopyToAllChannelsInternal()
        {
            // Does nothing while no row is selected.
            if (SelectedChannelViewModel == null)
            {
                return;
            }

            // Includes the source row itself; the values stay in memory until ApplyCommand saves
            // them.
            foreach (var channelVm in ChannelsCollection)
            {
                channelVm.SelectedSchedule = SelectedChannelViewModel.SelectedSchedule;
                channelVm.SelectedRecordMode = SelectedChannelViewModel.SelectedRecordMode;
            }
        }

        /// <summary>
        /// Копирование на селектированные ячейки
        /// </summary>
        public void CopySelectedChannelsInternal()
        {
            // Copies to the rows last stored by SaveVisibleRow, which may be null or out of date.
            if (_allChannelsFromVisibleRow == null || SelectedChannelViewModel == null)
            {
                return;
            }

            foreach (var channelVm in _allChannelsFromVisibleRow)
            {
                channelVm.SelectedSchedule = SelectedChannelViewModel.SelectedSchedule;
                channelVm.SelectedRecordMode = SelectedChannelViewModel.SelectedRecordMode;
            }
        }

        private bool CanExecuteOnSingleRow()
        {
            // Zero or several selected rows disable both copy commands.
            return SelectedItems.Count == 1;
        }

        public void SaveVisibleRow(List<IContinuousRecordModeChannelVm> findVisibleRow)
        {
            // Keeps the caller's list reference, so later changes the caller makes to that list
            // also affect CopySelectedChannelsInternal.
            _allChannelsFromVisibleRow = findVisibleRow;
        }

        #endregion

        #region event handlers

        private void _listServersControl_OnSelectedServerChanged(object sender, EventArgs e)
        {
            // Restarts the load for the newly selected server and cancels any load still running.
            InitializationData();
        }

        #endregion

        #region public

        /// <summary>
        /// Инициализация свойств.
        /// </summary>
        public void Initialization()
        {
            InitializationData();
        }

        /// <summary>
        ///     Изменилось состояние устройства распознавания.
        /// </summary>
        /// <param name="device">Устройство.</param>
        /// <param name="state">Перешло в состояние.</param>
        public void PerimeterChanged(clDevice device, PerimeterState state)
        {
            // A device with no server counts as belonging to the current one; with no current
            // server the call is ignored.
            var isCorrectServer = Server != null && (device.Server == null ||
                                                     string.Equals(Server.ServerId, device.Server.ServerId));

            // Removals skip the database existence check; for any other state the device must
            // still exist on the current server.
            var contain = isCorrectServer &&
                          (state == PerimeterState.Remove || clDevice.IsExist(device.Guid, Server.ServerId));

            if (!(isCorrectServer && contain))
            {
                return;
            }

            // Reads folders, schedules and user rights again so this one device is filtered the
            // same way as in LoadData.
            if (state == PerimeterState.Add)
            {
                var configServerId = ClientParameters.ConfigurationServerId;
                var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
                var allowedChannels = CurrentUserHelper.GetCurrentUser().Channels;
                var recordFolders = clRecordFolder.GetAll(configServerId, Server.Guid);
                var channelShedules = clSchedule.GetChannelsBySchedules(configServerId, Server.Guid);

                AddDeviceToCollection(device, isAdmin, allowedChannels, recordFolders, channelShedules);
            }

            if (state == PerimeterState.Remove)
            {
                // Matches by Equals, so a different instance that equals the removed device is
                // also found.
                var removeDevice = DeviceCollection.FirstOrDefault(dev => dev.Equals(device));
                if (removeDevice != null)
                {
                    DeviceCollection.Remove(device);
                }

                // Removes each of the device's channel rows that match by Channel.Equals; channels
                // with no row are ignored.
                foreach (var channel in device.Channels)
                {
                    var removeChannel = ChannelsCollection.FirstOrDefault(ch => ch.Channel.Equals(channel));
                    if (removeChannel != null)
                    {
                        ChannelsCollection.Remove(removeChannel);
                    }
                }
            }
        }

        public void Refresh()
        {
        }

        #endregion

        #region properties

        public string Header
        {
            // Tab caption, taken from localized resources.
            get { return Resources.AppMenuItemListVm_ArchiveSystemSettingsControlVm_ModeParams; }
        }

        #endregion

        #region implementation of IEventConsumer

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Every event is passed on; the handler ignores anything that is not a
            // ScheduleChanged.
            ConsumeScheduleChanged(eventData);
        }

        private void ConsumeScheduleChanged(EventDataBase eventData)
        {
            var sc = eventData as ScheduleChanged;
            // Ignores events without a schedule and events dated before the application start
            // time.
            if (sc == null || sc.Schedule == null || ClientParameters.StartDateApplication > sc.Date)
            {
                return;
            }

            var mSchedule = sc.Schedule;
            var schedule = Schedules.FirstOrDefault(sc1 => sc1.Guid == mSchedule.Guid);
            // A created schedule is added on the UI thread, only if no schedule with that Guid is
            // already listed.
            if (mSchedule.IsCreated && schedule == null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Schedules.Add(new clSchedule(mSchedule));
                    AnySchedules = Schedules.Count > 0;
                });
            }
            else if (mSchedule.IsDeleted && schedule != null)
            {
                // A deletion reloads everything, so channel rows and their schedules are read
                // again.
                ReloadAll();
            }
            else if (mSchedule.IsEdited && schedule != null && schedule.Name != mSchedule.Name)
            {
                // An edit only copies the new name, and only when the name changed.
                schedule.Name = mSchedule.Name;
            }

        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            // Stops event delivery first, then detaches from server-selection changes.
            _eventProducer.Dispose();

            _listServersControlVm.OnSelectedServerChanged -= _listServersControl_OnSelectedServerChanged;
        }

        #endregion
    }
}
