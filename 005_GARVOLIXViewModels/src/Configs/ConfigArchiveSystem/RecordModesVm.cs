using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
    /// <summary>
    /// ВьюМодель контрола с настройками параметров записи архива.
    /// </summary>
    public class RecordModesVm : ViewModelBase, IRecordModesVm
    {
        /// <summary>
        /// Событие запроса на отображения диалога <see cref="ChannelsSelectDialog"/>
        /// </summary>
        public event EventHandler<ChannelsSelectDialogEventArgs> OnChannelsSelectDialogShow;

        #region Constructor

        /// <summary>
        /// <see cref="RecordModesVm"/>
        /// </summary>
        /// <param name="listServersControlVm">Вьюмодель listview настроек конфигурационного сервера.</param>
        public RecordModesVm(IListServersControlVm listServersControlVm)
        {
            _listServersControlVm = listServersControlVm;
            _listServersControlVm.OnSelectedServerChanged += _listServersControl_OnSelectedServerChanged;
            ChannelsCollection = new AsyncObservableCollection<IRecordModeChannelVm>();
        }
        #endregion

        #region Bindable Property

        private readonly IListServersControlVm _listServersControlVm;

        /// <summary>
        /// Текущий выбранной сервер конфигурации.
        /// </summary>
        public clConfigServer Server
        {
            // This returns null when no server list view model was given. LoadData still
            // dereferences Server, so loading needs a selected server.
            get { return _listServersControlVm == null ? null : _listServersControlVm.SelectedServer; }
        }

        private bool _isLoading;

        /// <summary>
        /// Признак того, что данные загружаются.
        /// </summary>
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

        private CancellationTokenSource _tokenSource;
        private IRecordModeChannelVm _selectedChannelViewModel;

        private AsyncObservableCollection<clDevice> _deviceCollection = new AsyncObservableCollection<clDevice>();

        /// <summary>
        /// Коллекция устройств, доступных для данного сервера настроек.
        /// </summary>
        public AsyncObservableCollection<clDevice> DeviceCollection
        {
            get => _deviceCollection;
            private set => _deviceCollection = value;
        }

        /// <summary>
        /// Коллекция вьюмоделей каналов с настройками записи архива.
        /// </summary>
        public AsyncObservableCollection<IRecordModeChannelVm> ChannelsCollection { get; set; }

        private List<IRecordModeChannelVm> _allChannelsFromVisibleRow = new List<IRecordModeChannelVm>();

        private ObservableCollection<IRecordModeChannelVm> _selectedItems = new ObservableCollection<IRecordModeChannelVm>();

        /// <summary>
        /// Список выделенных выбранных каналов
        /// </summary>
        public ObservableCollection<IRecordModeChannelVm> SelectedItems
        {
            get => _selectedItems;
            set
            {
                _selectedItems = value;
                RaisePropertyChanged(nameof(SelectedItems));
            }
        }

        /// <summary>
        /// Свойство ВьюмоделиКаналаВыбраного в текущий момент элемента.
        /// </summary>
        public IRecordModeChannelVm SelectedChannelViewModel
        {
            get { return _selectedChannelViewModel; }
            set
            {
                _selectedChannelViewModel = value;
                RaisePropertyChanged("SelectedChannelViewModel");
            }
        }

        private DelegateCommand _copyPacketSizeAllChannels;

        /// <summary>
        /// Стартовый метод скопировать размер пакета записи всем каналам
        /// </summary>
        public DelegateCommand CopyPacketSizeAllChannels
        {
            get
            {
                return _copyPacketSizeAllChannels ?? (_copyPacketSizeAllChannels =
                           new DelegateCommand(BeginCopyPacketSizeAllChannels, CanExecuteOnSingleRow));
            }
        }

        private DelegateCommand _copyPacketSizeAllChannelsWithFilters;

        /// <summary>
        /// Стартовый метод, проверки критериев, но размер пакета записи всем каналам
        /// </summary>
        public DelegateCommand CopyPacketSizeAllChannelsWithFilters
        {
            get { return _copyPacketSizeAllChannelsWithFilters ?? (_copyPacketSizeAllChannelsWithFilters = new DelegateCommand(StartCopyPacketSizeAllChannelsWithFilters, CanExecuteOnSingleRow)); }
        }

        private DelegateCommand _copyTypeRecordingStreamAllChannelsWithFilters;

        /// <summary>
        /// Стартовый метод, проверки критериев, кпопировать выбранному типу записываемого потока, всем каналам
        /// </summary>
        public DelegateCommand CopyTypeRecordingStreamAllChannelsWithFilters
        {
            get { return _copyTypeRecordingStreamAllChannelsWithFilters ?? (_copyTypeRecordingStreamAllChannelsWithFilters = new DelegateCommand(StartCopyTypeRecordingStreamAllChannelsWithFilters, CanExecuteOnSingleRow)); }
        }

        private DelegateCommand _copyTypeRecordingStreamAllChannels;

        /// <summary>
        /// Стартовый метод, кпопировать выбранному типу записываемого потока, всем каналам
        /// </summary>
        public DelegateCommand CopyTypeRecordingStreamAllChannels
        {
            get { return _copyTypeRecordingStreamAllChannels ?? (_copyTypeRecordingStreamAllChannels = new DelegateCommand(StartCopyTypeRecordingStreamAllChannels, CanExecuteOnSingleRow)); }
        }

        private DelegateCommand _copyPreRecordParametersToAllChannels;

        /// <summary>
        /// Стартовый метод скопировать параметры предзаписи всем каналам
        /// </summary>
        public DelegateCommand CopyPreRecordParametersToAllChannels
        {
            get { return _copyPreRecordParametersToAllChannels ??
                                         (_copyPreRecordParametersToAllChannels =
                                             new DelegateCommand(StartCopyPreRecordParametersToAllChannels,
                                                 CanExecuteOnSingleRow)); }
        }

        private DelegateCommand _copyPreRecordParametersSelectedChannels;

        /// <summary>
        /// Стартовый метод скопировать параметры предзаписи выбранным каналам
        /// </summary>
        public DelegateCommand CopyPreRecordParametersSelectedChannels
        {
            get { return _copyPreRecordParametersSelectedChannels ?? (_copyPreRecordParametersSelectedChannels = new DelegateCommand(StartCopyPreRecordParametersSelectedChannels, CanExecuteOnSingleRow)); }
        }

        private AsyncProgressCommand _applyCommand;
        /// <summary>
        /// Комманда "Применить".
        /// </summary>
        public AsyncProgressCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                       ?? (_applyCommand = new AsyncProgressCommand(
                           ApplyInternal, CanApplyInternal));
            }
        }

        #endregion

        #region Public method
        /// <summary>
        /// Проверяет могут ли быть сохранены изменения.
        /// </summary>
        /// <returns>Если истина - можно сохранить.</returns>
        private bool CanApplyInternal()
        {
            // The rules are checked on a snapshot, since loading fills ChannelsCollection from a
            // background task. Apply is allowed only when no channel has an invalid packet size,
            // pre-record duration or bitrate, no packet size is zero, and at least one channel is
            // edited. An empty collection therefore disables Apply.
            var channelsVm = ChannelsCollection.ToList();
            if (!channelsVm.Any(chVm => chVm.RecordVm.SizePackageIsNotValid) &&
                !channelsVm.Any(chVm => chVm.PreRecordVm.DurationIsNotValid) &&
                !channelsVm.Any(chVm => chVm.PreRecordVm.BitrateIsNotValid) &&
                channelsVm.All(vm => vm.RecordVm.RecordingPacketSize != 0)) //Не даем сохранить настройки, если хоть один размер равен нулю.
            {
                return channelsVm.Any(chVm => chVm.IsEdit);
            }
            return false;
        }

        /// <summary>
        /// Выполняет сохранение изменений.
        /// </summary>
        private void ApplyInternal()
        {
            // Only channels flagged IsEdit are saved. The snapshot is taken first so the loop does
            // not walk the live collection while it changes; with no edited channels the total is
            // zero and nothing is saved.
            var editedChannels = ChannelsCollection.ToList().Where(channelVm => channelVm.IsEdit).ToList();
            // The progress total is set once here. Each later call passes the current count with a
            // zero total, so zero there does not reset the total.
            _applyCommand.ExecutingProgress(0, editedChannels.Count());
            var index = 0;
            foreach (var editChannel in editedChannels)
            {
                // The order matters: the view model writes its values into the channel, the
                // channel is marked edited, saved, then marked saved. Saving before ApplyChanges
                // would store the old values.
                editChannel.ApplyChanges();
                editChannel.Channel.SetEdited();
                editChannel.Channel.Save("");
                editChannel.Channel.SetSavedOK();
                _applyCommand.ExecutingProgress(++index, 0);
            }
        }

        /// <summary>
        /// метод первоначальной инциализации данных
        /// </summary>
        private void InitializationData()
        {
            IsLoading = true;
            // A previous load that is still running is cancelled before a new one starts. Without
            // this, two loads triggered by quick server changes would both clear and fill the same
            // collections and mix channels of both servers.
            if (_tokenSource != null &&
                !_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
                _tokenSource = null;
            }
            // Each load gets its own token. LoadData checks it between the database reads and
            // before each device, so a stale load stops without adding more devices.
            _tokenSource = new CancellationTokenSource();
            var cancellationToken = _tokenSource.Token;
            // The server is read here, on the calling thread, and passed in, so the load uses the
            // server that was selected when it started.
            System.Threading.Tasks.Task.Factory.StartNew(() => LoadData(Server, cancellationToken), cancellationToken);
        }
        
        /// <summary>
        /// Метод начала копирования Размера пакета записи всем каналам
        /// </summary>
        private void BeginCopyPacketSizeAllChannels()
        {
            if (SelectedChannelViewModel == null)
                return;
            foreach (var channel in ChannelsCollection)
            {
                channel.RecordVm.RecordingPacketSize = SelectedChannelViewModel.RecordVm.RecordingPacketSize;
            }
        }

        /// <summary>
        /// Метод вызова диалога, 
        /// какие фильтры для каналов применять и запуск копирования
        /// </summary>
        private void StartCopyPacketSizeAllChannelsWithFilters()
        {
            // _allChannelsFromVisibleRow holds the rows last passed to SaveVisibleRow. Until the
            // view calls it, the list is empty and nothing is copied.
            if (_allChannelsFromVisibleRow == null ||
                SelectedChannelViewModel == null)
                return;
            // The selected channel is normally one of the visible rows, so it is also assigned its
            // own packet size, which changes nothing.
            foreach (var channel in _allChannelsFromVisibleRow)
            {
                channel.RecordVm.RecordingPacketSize = SelectedChannelViewModel.RecordVm.RecordingPacketSize;
            }
        }

        /// <summary>
        /// Метод начала копирования Выбранному типу записываемого потока, всем каналам
        /// </summary>
        private void StartCopyTypeRecordingStreamAllChannels()
        {
            // A channel recording an unlisted stream type has no stream type to copy.
            if (SelectedChannelViewModel == null || SelectedChannelViewModel.RecordVm.RecordableStream == null)
                return;
            // A destination channel is included once for every one of its streams that has the
            // same type as the selected channel's recorded stream. A channel with no such stream
            // is skipped. For example, two streams of that type mean ApplyRecordStreamChanges runs
            // twice for that channel.
            var allStreams = ChannelsCollection.SelectMany(channelsDest =>
            channelsDest.Channel.Streams
            .Where(StreamTypeVm =>
            StreamTypeVm.Type == SelectedChannelViewModel.RecordVm.RecordableStream.StreamType), (channelsDest, StreamTypeVm) => channelsDest);
            foreach (var allStream in allStreams)
            {
                allStream.RecordVm.ApplyRecordStreamChanges(SelectedChannelViewModel.RecordVm.RecordableStream);
            }
        }

        /// <summary>
        /// Метод началакопирования Выбранному типу записываемого потока
        /// видимым каналам с учетом критериев относящихся к потокам.
        /// </summary>
        private void StartCopyTypeRecordingStreamAllChannelsWithFilters()
        {
            if (_allChannelsFromVisibleRow == null ||
                SelectedChannelViewModel == null || SelectedChannelViewModel.RecordVm.RecordableStream == null)
                return;

            // This uses the same per-stream matching as the all-channels variant, but only over
            // the rows last reported by SaveVisibleRow, so the grid's filters decide which
            // channels are changed.
            var allStreams = _allChannelsFromVisibleRow.SelectMany(channelsDest =>
                channelsDest.Channel.Streams.Where(StreamTypeVm =>
                                                                   StreamTypeVm.Type == SelectedChannelViewModel.RecordVm.RecordableStream.StreamType)
                , (channelsDest, StreamTypeVm) => channelsDest);

            foreach (var allStream in allStreams)
            {
                allStream.RecordVm.ApplyRecordStreamChanges(SelectedChannelViewModel.RecordVm.RecordableStream);
            }
        }

        /// <summary>
        /// Метод начала копирования <see cref="IRecordModeChannelVm"/> <see cref="IPreRecordTVm"/> всем каналам.
        /// предзаписи.
        /// </summary>
        public void StartCopyPreRecordParametersToAllChannels()
        {
            if (SelectedChannelViewModel == null)
                return;
            CopyValues(SelectedChannelViewModel, ChannelsCollection.ToList());
        }

        /// <summary>
        /// Метод начало копирования 
        /// <see cref="IRecordModeChannelVm"/> <see cref="IPreRecordTVm"/> выбранного каналу.
        /// предзаписи.
        /// </summary>
        public void StartCopyPreRecordParametersSelectedChannels()
        {
            if (_allChannelsFromVisibleRow == null || SelectedChannelViewModel == null) return;
            CopyValues(SelectedChannelViewModel, _allChannelsFromVisibleRow);
        }

        /// <summary>
        /// Метод копирования значений из <see cref="IRecordModeChannelVm"/> <see cref="IPreRecordTVm"/>
        /// выбранного клиента в коллекцию каналов переданного в параметрах
        /// </summary>
        /// <param name="selected">Выбранный <see cref="IRecordModeChannelVm"/>
        /// Откуда копировать изменения</param>
        /// <param name="sources">Коллекция каналов куда копировать </param>
        private void CopyValues(IRecordModeChannelVm selected, List<IRecordModeChannelVm> sources)
        {
            // Only bitrate, duration and the enabled flag of pre-recording are copied. The source
            // channel is also in the list, so it receives its own values.
            foreach (var channelVm in sources)
            {
                channelVm.PreRecordVm.Bitrate = selected.PreRecordVm.Bitrate;
                channelVm.PreRecordVm.Duration = selected.PreRecordVm.Duration;
                channelVm.PreRecordVm.IsEnabled = selected.PreRecordVm.IsEnabled;
            }
        }

        /// <summary>
        /// Метод сохранения видимой части коллекции 
        /// <see cref="IRecordModeChannel"/> <see cref="IPreRecordTVm"/> 
        /// получить список каналов для отображения настроек параметров записи
        /// </summary>
        /// <param name="findVisibleRow">List <see cref="IRecordModeChannel"/> 
        /// <see cref="IPreRecordTVm"/>. Список отображаемых каналов<see cref="clChannel"/></param>
        public void SaveVisibleRow(List<IRecordModeChannelVm> findVisibleRow)
        {
            // The list is kept by reference, not copied, so later changes made by the caller to it
            // are seen here.
            _allChannelsFromVisibleRow = findVisibleRow;
        }

        /// <summary>
        /// Метод проверка доступности активности комманд 
        /// </summary>
        /// <returns>Если истина - операция доступна</returns>
        private bool CanExecuteOnSingleRow()
        {
            // Every copy command needs exactly one highlighted row, the source of the values. With
            // zero or several selected rows the command is disabled.
            return SelectedItems.Count == 1;
        }
        #endregion

        /// <summary>
        /// Метод Handler, который обрабатывает событие <see cref="ListServersControlVm.OnSelectedServerChanged"/> 
        /// При получении этого события устанавливает ему значение нового выбранного сервера.
        /// и вызывает метод загрузки данных <see cref="InitializationData"/>
        /// </summary>
        private void _listServersControl_OnSelectedServerChanged(object sender, EventArgs e)
        {
            InitializationData();
        }

        /// <summary>
        /// Загружает первичные данные.
        /// <param name="server">Сервер конфигурации</param>
        /// </summary>
        private void LoadData(clConfigServer server, CancellationToken cancellationToken)
        {
            try
            {
                IsLoading = true;

                //Очищаем список
                DeviceCollection.Clear();
                ChannelsCollection.Clear();

                var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
                // Non-admin users see only channels whose Guid is in this list. Admins see every
                // channel of the device.
                var allowedChannels = CurrentUserHelper.GetCurrentUser().Channels;

                var databaseId = ClientParameters.ConfigurationServerId;
                var devices = clDevice.GetAllFromBd(databaseId, server.ServerId);
                // Cancellation is checked after each slow call, so a superseded load returns
                // before it adds anything from the old server.
                if (cancellationToken.IsCancellationRequested)
                    return;
                // ReSharper disable once PossibleNullReferenceException, Server точно не null.
                var allRecordFolders = clRecordFolder.GetAll(databaseId, Server.Guid);
                if (cancellationToken.IsCancellationRequested)
                    return;

                foreach (var device in devices)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;
                    AddDeviceToCollection(device, isAdmin, allowedChannels, allRecordFolders);
                }
            }
            finally
            {
                // The flag is reset in finally, so a failed or cancelled load never leaves the
                // page in the loading state. A load cancelled by a newer one also clears the flag
                // while the newer one may still be running.
                IsLoading = false;
            }
        }

        /// <summary>
        /// добавляем устройство в коллекцию
        /// </summary>
        /// <param name="device">добавляемое устройство</param>
        /// <param name="isAdmin">Значение, показывающее что пользователь является администратором.</param>
        /// <param name="allowedChannels">Список разрешенных каналов</param>
        /// <param name="recordFolders">Список папок архив</param>
        private void AddDeviceToCollection(clDevice device, bool isAdmin, List<Guid> allowedChannels, List<clRecordFolder> recordFolders)
        {
            DeviceCollection.Add(device);

            // Only channels that have an assigned record folder are listed, since this page edits
            // archive recording settings. The user filter is applied first.
            var channelsWithRecordFolder = device.Channels
                .Where(c => isAdmin || allowedChannels.Contains(c.Guid))
                .Where(c => c.AssignedRecordFolderGuid != null)
                .ToList();

            foreach (var channel in channelsWithRecordFolder)
            {
                // The edit flag is reset on load so that Apply does not save channels the user has
                // not touched in this session.
                channel.ResetEdited();
                // The folder may be absent from the list, in which case recordFolder is null and
                // the view model gets null.
                var recordFolder = recordFolders.FirstOrDefault(rf => rf.Guid == channel.AssignedRecordFolderGuid.Value);
                ChannelsCollection.Add(new RecordModeChannelVm(channel, recordFolder));
            }
        }

        /// <summary>
        /// событие изменения перемиетров
        /// </summary>
        /// <param name="device">добавляемое устройство</param>
        /// <param name="state">состояние устройства</param>
        public void PerimeterChanged(clDevice device, GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.PerimeterState state)
        {
            var server = Server;
            // The event is ignored when no server is selected or the device belongs to another
            // server. For anything except removal it is also ignored when the device no longer
            // exists on the selected server. Removal skips the existence check because the device
            // is already gone.
            if (server == null
                || (device.Server != null && !string.Equals(server.ServerId, device.Server.ServerId))
                || (state != GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.PerimeterState.Remove && !clDevice.IsExist(device.Guid, server.ServerId)))
                return;

            if (state == GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.PerimeterState.Add)
            {
                var databaseId = ClientParameters.ConfigurationServerId;

                var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
                var allowedChannels = CurrentUserHelper.GetCurrentUser().Channels;

                // ReSharper disable once PossibleNullReferenceException, Server точно не null.
                var allRecordFolders = clRecordFolder.GetAll(databaseId, Server.Guid);
                AddDeviceToCollection(device, isAdmin, allowedChannels, allRecordFolders);
            }
            else if (state == GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.PerimeterState.Remove)
            {
                var device2 = DeviceCollection.FirstOrDefault(dev => dev.Equals(device));
                if (device2 != null)
                {
                    DeviceCollection.Remove(device);
                }

                // Channel view models are removed one by one by matching Channel.Equals. Channels
                // that were filtered out on load have no view model and are skipped.
                foreach (var channel in device.Channels)
                {
                    var vm = ChannelsCollection.FirstOrDefault(ch => ch.Channel.Equals(channel));
                    if (vm != null)
                    {
                        ChannelsCollection.Remove(vm);
                    }
                }
            }
        }

        /// <summary>
        /// Обработчик события обновления.
        /// </summary>
        public void Refresh()
        {
        }

        #region Методы реализации интерфейса IViewModel

        /// <summary>
        /// Метод первоначальной инициализации ВьюМодели.
        /// </summary>
        public void Initialization()
        {
            InitializationData();
        }

        #endregion

        #region Методы реализации интерфейса ITabHeader

        /// <summary>
        /// Заголовок вкладка с контролом настроек архивыных каналов.
        /// </summary>
        public string Header
        {
            get { return Resources.AppMenuItemListVm_ArchiveSystemSettingsControlVm_RecordParams; }
        }

        #endregion

        #region IDisposable Support
        public void Dispose()
        {
            // The handler is detached so the server list no longer keeps this view model alive and
            // reloads stop after it is disposed. The constructor requires a non-null list view
            // model, because it subscribes to it.
            _listServersControlVm.OnSelectedServerChanged -= _listServersControl_OnSelectedServerChanged;
        }

        #endregion
    }
}
