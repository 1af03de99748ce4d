/*
 * Binds one video-surveillance grid cell, meaning one channel's video on screen, to its panel
 * controller and its view, and keeps the cell's state in step with server-side changes. The
 * constructor subscribes to singleton sources: recording-channel servers, system perimeters,
 * video-panel and hotkey settings, PTZ mouse mode and the reconnect producer. Each event handler
 * filters by this cell's channel before touching the view or menu. The context menu is built once
 * by GetCommands into the shared _commandList, and Execute, CanExecute and Update then route
 * command ids to private handlers that change stream type, aspect ratio, sound, recording or
 * snapshots. The view must be attached, through SetControllerView or the Control getter, before
 * most methods run; Dispose unsubscribes everything and closes the cell.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Client;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Retranslator;
using GARVOLIX.Client.Retranslator.Readers;
using GARVOLIX.Client.Retranslator.Readers.Online;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Ptz;
using GARVOLIX.ViewModels.Surveillance.Channels;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Tasks.Recording;
using GARVOLIX.Task.Core;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Utils;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.RecordingChannels;
using System.Text;
using System.Linq;
using GARVOLIX.ViewModels.Surveillance.Helpers;
using GARVOLIX.ViewModels.Surveillance.Hotkeys;
using GARVOLIX.Client.ConfigClient;
using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.MarshalObjects.NodePerimeter;

namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Абстрактная ячейка видеонаблюдения
    /// </summary>
    public abstract class BaseSurveillanceCellController<TPanelController, TCellView> : ISurveillanceCellController, IBaseController, IStreamObserver, IMenuCommands, ICommandHandler, IDisposable, ISnapshotController, IReconnectEventConsumer
        where TPanelController : class, ISurveillanceLayoutPanelController
        where TCellView : class, ISurveillanceCellView
    {
        /// <summary>
        /// Null until SetControllerView is called; ApplyViewSettings and SetStatus check for null,
        /// while the other members that use it expect it to be set.
        /// </summary>
        protected TCellView _view;
        protected TPanelController _panelController;

        private readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;
        private readonly IRecordingChannelServers _recordingChannelServers = RecordingChannelServers.Instance;
        private readonly IConfigCellVideoVm _configCellVideoVm = IoCServiceViewModels.Instance.Get<IConfigCellVideoVm>();
        private readonly IConfigHotkeysCellVideoVm _configHotkeysCellVideoVm = IoCServiceViewModels.Instance.Get<IConfigHotkeysCellVideoVm>();

        /// <summary>
        /// Current stream shown by the cell; seeded from the persisted SelectedStreamTypeId and
        /// kept in sync with it by SetNewStreamType.
        /// </summary>
        private MarshalStreamTypes _streamType;
        /// <summary>
        /// Menu commands for this cell; it stays empty until GetCommands fills it, which is why the
        /// menu-updating helpers first check Count &gt; 0.
        /// </summary>
        private readonly CommandList _commandList;
        private readonly CommandDispatcher _dispatcher = new CommandDispatcher();
        private readonly CellSnapshotHelper _cellSnapshotHelper;

        private readonly IPtzVm _ptzVm;
        private bool _isDisposing;
        /// <summary>
        /// Cancels the running stream-parameter polling task; LoadStreamParams replaces it on each
        /// call, and the task's continuation or Dispose releases it.
        /// </summary>
        private CancellationTokenSource _sourceLoadParams;
        /// <summary>
        /// Set optimistically by StartRecord and StopRecord, then overwritten by ManualRecord
        /// events from the recording-channel servers.
        /// </summary>
        private bool _isManualRecord;
        private bool _isExpand;
        /// <summary>
        /// Stream type remembered when the cell was last expanded, so collapsing can return to the
        /// extra stream.
        /// </summary>
        private MarshalStreamTypes _beforeExpand;

        private bool _isAssignedToFolder;
        /// <summary>
        /// User access to the channel, computed once at construction; CanExecute relies on this
        /// cached value, while Expand re-checks access each time.
        /// </summary>
        private readonly bool _isAllowChannel;
        private bool isSelected;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="panelController">Контроллер панели</param>
        /// <param name="survCell">Объект со свойствами для ячейки</param>
        protected BaseSurveillanceCellController(TPanelController panelController, clSurvCell survCell)
        {
            // A fresh Guid for each instance; Equals, GetHashCode and the retranslator reader
            // count all key on it, so two cells showing the same channel remain distinct.
            GetIdentificator = Guid.NewGuid();
            ReconnectEventProducer.Instance.Subscribe(this);
            _commandList = new CommandList(this);
            _cellSnapshotHelper = new CellSnapshotHelper(this);
            
            _panelController = panelController;
            SurvCell = survCell;
            // Must run after SurvCell is assigned, because Channel reads through SurvCell.
            _isAllowChannel = CurrentUserHelper.IsAllowChannel(SurvCell.Channel.Guid);
            _streamType = (MarshalStreamTypes)survCell.SelectedStreamTypeId;
            // Loads the channel's stored properties before AssignedRecordFolderGuid is read below,
            // so the folder flag reflects stored data.
            Channel.LoadPropertiesFromBd();

            _isAssignedToFolder = Channel.AssignedRecordFolderGuid.HasValue;

            _ptzVm = new PtzVm(survCell.Channel);

            // These subscriptions to long-lived singletons hold a reference to this controller
            // until Dispose removes them.
            _recordingChannelServers.OnRecordingChannelChanged += _recordingChannelServers_OnRecordingChannelChanged;
            _systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged;

            _systemPerimeters.OnPerimeterChannelChanged += _systemPerimeters_OnPerimeterChannelChanged;
            _configCellVideoVm.OnVideoPanelSettingChanged += _configCellVideoVm_OnVideoPanelSettingChanged;
            _configHotkeysCellVideoVm.OnVideoPanelSettingHotkeysChanged += _configHotkeysCellVideoVm_OnOnVideoPanelSettingHotkeysChanged;

            _ptzVm.OnMouseActivated += _ptzVm_OnMouseOperationsChanged;
        }

        /// <summary>
        /// Обработчик события изменения состояния устройства
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="args">Аргументы события</param>
        private void _systemPerimeters_OnPerimeterChanged(object sender, GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs.PerimeterChangedEventArgs args)
        {
            // Events for other devices are ignored; only the device paired with this cell's
            // channel matters.
            if (!Channel.CoupledDevice.Guid.Equals(args.EventChanged.Device.Guid))
            {
                return;
            }

            // Only an Add state replaces the coupled device and refreshes its displayed name;
            // every other perimeter state leaves the cell unchanged.
            if (args.EventChanged.State == PerimeterState.Add)
            {
                clDevice coupledDevice = new clDevice(args.EventChanged.Device);
                SurvCell.Channel.CoupledDevice = coupledDevice;
                _view.SetDeviceName(coupledDevice.Name);
            }
        }

        /// <summary>
        /// Обработчик события изменения состояния канала
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void _systemPerimeters_OnPerimeterChannelChanged(object sender, GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs.PerimeterChannelChangedEventArgs e)
        {
            MarshalChannel marshalChannel = e.EventChanged.Channel;
            if (Channel.Guid != marshalChannel.Guid)
            {
                return;
            }

            // When a folder is unlinked from the channel during manual recording, the recording is
            // stopped, because recording is allowed only with a linked folder.
            _view.SetChannelName(marshalChannel.Name);
            _isAssignedToFolder = marshalChannel.AssignedRecordFolderGuid.HasValue;
            if (_isAssignedToFolder == false && _isManualRecord)
            {
                StopRecord();
            }

            _view.SetChannelAssignedToFolder(_isAssignedToFolder);
        }

        private void _recordingChannelServers_OnRecordingChannelChanged(object sender, GARVOLIX.TaskClient.RecordingChannels.RecordingChannelEventArgs.RecordingChannelChangedEventArgs e)
        {
            var channelRecordEvent = e.EventChanged;
            // Drops events for other channels and events dated before the client started, so stale
            // server history does not change the indicator.
            bool check = channelRecordEvent != null &&
                         Channel != null &&
                         Channel.Guid == channelRecordEvent.ChannelGuid &&
                         ClientParameters.StartDateApplication <= channelRecordEvent.Date;
            if (!check)
            {
                return;
            }

            // Only ManualRecord events change the manual-record flag and menu text; other
            // recording types affect just the indicator below.
            if (channelRecordEvent.RecordEventType == MarshalRecordEventType.ManualRecord)
            {
                _isManualRecord = channelRecordEvent.IsRecord;
                // Изменение состояния команды включения ручной записи
                ChangeTextForRecord();
            }

            // The indicator is lit when any recording type is active; for example, Alarm plus
            // Ordinary lights it and lists both in the tooltip, and an empty list turns it off
            // with the "not recording" hint.
            var types = GetRecordTypes();
            string hint = GetAnyToggleToolTip(types);

            _view.SetRecordStatus(types.Count > 0, hint);
        }

        /// <summary>
        /// Реакция на изменение настроек отображения поверх видеопотока
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="eventArgs">Параметры события</param>
        private void _configCellVideoVm_OnVideoPanelSettingChanged(object sender, EventArgs eventArgs)
        {
            ApplyViewSettings(_configCellVideoVm);
        }

        private void _configHotkeysCellVideoVm_OnOnVideoPanelSettingHotkeysChanged(object sender, EventArgs eventArgs)
        {
            // Rebuilds the recording and snapshot menu texts so that the shown hotkeys follow the
            // changed hotkey settings.
            ChangeNamesWhenChangingSettings();
        }

        /// <summary>
        /// Обработчик события вкючения/отключения функционала PTZ
        /// </summary>
        /// <param name="sender">инициатор события</param>
        /// <param name="e">Параметры события</param>
        private void _ptzVm_OnMouseOperationsChanged(object sender, MouseOperationsArgs e)
        {
            // Zoom control is enabled only while PTZ mouse operations are active.
            _view.ZoomControllerSetEnabled(e.IsMouseOperationsActivated);
        }

        /// <summary>
        /// Ссылка на экземпляр контроллера панели отображения
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public TPanelController PanelController
        {
            get { return _panelController; }
            set { _panelController = value; }
        }

        /// <summary>
        /// Выделена ли ячейка
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
            }
        }

        /// <summary>
        /// Доступен ли PTZ
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public bool IsPtz
        {
            // False when no PTZ view model exists or PTZ is disabled on it.
            get { return _ptzVm != null && _ptzVm.IsPtzEnabled; }
        }

        /// <summary>
        /// ViewModel для управления PTZ камерой
        /// </summary>
        public IPtzVm PtzVm
        {
            get
            {
                return _ptzVm;
            }
        }

        /// <summary>
        /// Устройство и канал
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public clChannel Channel 
        {
            get { return SurvCell.Channel; }
        }

        /// <summary>
        /// Объект со свойствами для ячейки
        /// </summary>
        public clSurvCell SurvCell { get; protected set; }

        /// <summary>
        /// Позиция
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public int Position 
        { 
            // Writes go straight to SurvCell, so the grid position is stored with the cell
            // settings and compared by IsSimilar.
            get { return SurvCell.GridPosition; }
            set { SurvCell.GridPosition = value; }
        }

        /// <summary>
        /// Тип потока
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public MarshalStreamTypes StreamType 
        { 
            get { return _streamType; }
            protected set { _streamType = value; }
        }

        /// <summary>
        /// Включена ли ручная запись
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public bool IsManualRecord 
        {
            get { return _isManualRecord; }
        }

        /// <summary>
        /// Развернута ли ячейка
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public bool IsExpand 
        {
            get { return _isExpand; }
        }

        /// <summary>
        /// В процессе ли подчистки перед уничтожением
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public bool IsDisposing
        {
            get { return _isDisposing; }
        }

        /// <summary>
        /// Назначение представления для результатов выполнения команд
        /// </summary>
        /// <param name="view"> представление </param>
        public void SetControllerView(IView view)
        {
            // The cast throws when the supplied view is not of the cell's view type.
            _view = (TCellView)view;
        }

        /// <summary>
        /// Инициализация: применяет к вью текущие настройки отображения поверх видео и подсказку
        /// ручной записи.
        /// </summary>
        public void Initialization()
        {
            // Both calls are needed after the view and menu exist: the first pushes the current
            // overlay settings, the second sets the recording item's hint and colour from the
            // folder link.
            ApplyViewSettings(_configCellVideoVm);
            HintForManualRecording();
        }

        /// <summary>
        /// Вывод изображения
        /// </summary>
        public void StartVideo()
        {
            _view.StartVideo(); // Вывод изображения с устройства
            // Starts the background lookup of codec and fps after the video is started.
            LoadStreamParams();
        }

        /// <summary>
        /// Закрыть ячейку видеонаблюдения
        /// </summary>
        public void Close()
        {
            // Removes the cell from the panel before stopping its video; Dispose also reaches this
            // path.
            _panelController.RemoveCell(this);
            _view.StopVideo();
        }

        /// <summary>
        /// Закрыть все ячейки видеонаблюдения
        /// </summary>
        public void CloseAll()
        {
            _panelController.RemoveAll();
        }

        /// <summary>
        /// Развернуть/свернуть без перестройки панели
        /// </summary>
        public void SetExpandOnUi(bool isExpand)
        {
            // Same icon rule as Expand: the icon takes the state before the change.
            _view.ChangeIconInCell(!isExpand);
            _isExpand = isExpand;
        }

        /// <summary>
        /// Представление ячейки: the panel asks for it when it lays the cell out (on the UI
        /// thread); the first time, the view bound to the cell's view type is made for this
        /// controller and registers itself with it.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get
            {
                if (_view == null)
                {
                    // The resolved instance is not kept here; the view sets _view on this
                    // controller while it is being constructed.
                    IoCServiceViewModels.Instance.Get<TCellView>(new Ninject.Parameters.ConstructorArgument("controller", this));
                }
                return _view as System.Windows.Forms.Control;
            }
        }

        /// <summary>
        /// Развернуть
        /// </summary>
        public void Expand()
        {
            // The icon receives the state before the toggle; then the flag flips, so the first
            // call expands and the next collapses.
            _view.ChangeIconInCell(_isExpand);
            _isExpand = !_isExpand;
            // Access is re-checked live here, and without it the stream is not switched, though
            // the panel still expands or collapses below.
            if (CurrentUserHelper.IsAllowChannel(Channel.Guid))
            {
                if (_isExpand)
                {
                    _beforeExpand = StreamType;
                    // On expand, a sub-stream is switched to the main stream only when the
                    // configuration server's stream settings ask for it. Example: ExtraStream1
                    // with SelectMainStream true gives MainStream, and _beforeExpand remembers
                    // ExtraStream1.
                    if (StreamType != MarshalStreamTypes.MainStream)
                    {
                        ServerMetadata server = ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId);
                        var streamsSettings = clStreamsSettings.Load(server.Address);
                        if (streamsSettings.SelectMainStream)
                        {
                            var command = _commandList.Get(SurveillanceCellCommands.MainStreamType);
                            SetNewStreamType(command, MarshalStreamTypes.MainStream);
                        }
                    }
                }
                else
                {
                    // On collapse the cell returns to the extra stream only if it was on
                    // ExtraStream1 before expanding; a cell that started on the main stream stays
                    // there.
                    if (_beforeExpand == MarshalStreamTypes.ExtraStream1)
                    {
                        var command = _commandList.Get(SurveillanceCellCommands.ExtraStreamType);
                        SetNewStreamType(command, MarshalStreamTypes.ExtraStream1);
                    }
                }
            }
            // Called in every case, so the panel layout follows _isExpand even when the stream was
            // not changed.
            _panelController.Expand(this, _isExpand);
        }

        /// <summary>
        /// Сравнение ViewModel
        /// </summary>
        /// <param name="cellVm">ViewModel с которой идет сравнение</param>
        /// <returns>Результат выполнения</returns>
        public bool IsSimilar(ISurveillanceCellController cellVm)
        {
            // Compares only the five persisted cell settings, not the identificator or any view
            // state, so two different controllers can be similar.
            return SurvCell.GridPosition == cellVm.SurvCell.GridPosition &&
                   SurvCell.ChannelGuid == cellVm.SurvCell.ChannelGuid &&
                   SurvCell.KeepAspectRatio == cellVm.SurvCell.KeepAspectRatio &&
                   SurvCell.SelectedStreamTypeId == cellVm.SurvCell.SelectedStreamTypeId &&
                   SurvCell.IsSoundSwitchOn == cellVm.SurvCell.IsSoundSwitchOn;
        }

        /// <summary>
        /// Начать ручную  запись 
        /// </summary>
        public void StartRecord()
        {
            // Manual recording starts only when it is not already on and the channel has a linked
            // record folder; otherwise the call does nothing.
            if (IsManualRecord || Channel == null || _isAssignedToFolder == false)
            {
                return;
            }

            // The server request is fired without waiting, and the flag is set at once; a later
            // ManualRecord event from the server sets the final value.
            RecordingStartServerTask.RunAsync(Channel.Server.ServerId, Channel.CreateMarshal(true), MarshalRecordEventType.ManualRecord);
            _isManualRecord = true;
            ChangeTextForRecord();
        }

        /// <summary>
        /// Остановить ручную запись
        /// </summary>
        public void StopRecord()
        {
            if (!IsManualRecord || Channel == null)
            {
                return;
            }

            // Unlike StartRecord, stopping does not depend on the folder link, which lets the
            // folder-unlink handler stop a running recording.
            RecordingStopServerTask.RunAsync(Channel.Server.ServerId, Channel.CreateMarshal(false), MarshalRecordEventType.ManualRecord);
            _isManualRecord = false;
            ChangeTextForRecord();
        }

        /// <summary>
        /// Изменение текста пункта "включить/выключить запись"
        /// </summary>
        private void ChangeTextForRecord()
        {
            // Does nothing until GetCommands has filled the list; the hotkey text is read on the
            // calling thread and applied on the UI thread.
            if (_commandList != null && _commandList.Count > 0)
            {
                var commandRecord = _commandList.Get(SurveillanceCellCommands.EnableManualRecording);
                var stateRecordingState = commandRecord.State as NameAndDescriptionCommandState;
                if (stateRecordingState != null)
                {
                    string hotKeysForRecording = MatchingHotkeysHelper.MatchingForRecording();
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        stateRecordingState.Name = _isManualRecord ? Resources.StopRecording : Resources.StartRecording;
                        stateRecordingState.Description = hotKeysForRecording;
                    });
                }
            }
        }
        
        /// <summary>
        /// Сохранение серии снимков
        /// </summary>
        public void SaveSnapshot()
        {
            // An empty snapshot folder setting turns the feature off.
            if (string.IsNullOrEmpty(ClientParameters.SnapShotFolder))
            {
                return;
            }

            string channelName = DeviceChannelNameHelper.GetChannelName(Channel, "{0}_{1}");
            // The helper takes the interval in seconds and the shot count from client settings, so
            // one call saves a series rather than a single frame.
            _cellSnapshotHelper.Execute(ClientParameters.SnapShotFolder, channelName, ClientParameters.SnapShotSecInterval, ClientParameters.SnapShotCount);
        }

        /// <summary>
        /// Состояние выключателя звука
        /// </summary>
        /// <returns>Результат выполнения</returns>
        public bool SoundSwitchOn()
        {
            // Public entry point without a menu click; it uses the sound command from the list,
            // which may not be built yet.
            var command = _commandList.Get(SurveillanceCellCommands.SoundSwitchOn);
            return SoundSwitchOn(command);
        }

        /// <summary>
        /// Switches the cell's sound to the other state. When the view has switched it, the cell
        /// keeps the new state and the menu item (if the menu is built) gets the matching name.
        /// </summary>
        private bool SoundSwitchOn(ICommand command)
        {
            // The target state is the opposite of the stored one; if the view refuses or does not
            // exist, SurvCell keeps its old value and false is returned.
            var isOn = !SurvCell.IsSoundSwitchOn;
            if (_view == null || !_view.SoundSwitchOn(isOn))
            {
                return false;
            }
            SurvCell.IsSoundSwitchOn = isOn;

            var state = command == null ? null : command.State as NameCommandState;
            if (state != null)
            {
                state.Name = GetSwitchSoundName(isOn);
            }
            return true;
        }

        /// <summary>
        /// Проверка прав пользователя
        /// </summary>
        public void CheckUserRights()
        {
            _view.CheckUserRights();
        }

        /// <summary>
        /// Сохранить снимок
        /// </summary>
        /// <param name="path"> путь </param>
        /// <param name="saveFileName"> имя файла </param>
        public void SaveSnapshoot(string path, string saveFileName)
        {
            _view.SaveSnapshoot(path, saveFileName);
        }

        /// <summary>
        /// Получить команды контекстного меню для данной ячейки
        /// </summary>
        /// <returns>Команды контекстного меню для данной ячейки </returns>
        public virtual List<ICommand> GetCommands()
        {
            // The header label shows device and channel names separated by spaces; it is not
            // selectable.
            string channelName = string.Format("{0}       {1}", Channel.CoupledDevice.Name, Channel.Name);
            
            _commandList.AddLabel(new LabelCommandState(channelName), isPopular: false);

            _commandList.AddSeparator();
            
            string switchRecordName = GetSwitchRecordName(_isManualRecord);
            string hotKeysForRecording = MatchingHotkeysHelper.MatchingForRecording();
            _commandList.AddName(SurveillanceCellCommands.EnableManualRecording, new NameAndDescriptionCommandState(switchRecordName, hotKeysForRecording), isPopular: false);

            string hotKeysForScreenshot = MatchingHotkeysHelper.MatchingForScreenshot();
            _commandList.AddName(SurveillanceCellCommands.MakeSeriesPictures, new NameAndDescriptionCommandState(Resources.MakeSeriesPictures, hotKeysForScreenshot), isPopular: false);

            string switchSoundName = GetSwitchSoundName(SurvCell.IsSoundSwitchOn);
            _commandList.AddName(
                SurveillanceCellCommands.SoundSwitchOn,
                new NameCommandState(switchSoundName),
                isPopular: false);

            _commandList.AddSeparator();

            _commandList.Add(SurveillanceCellCommands.RestartVideo, isPopular: false);

            _commandList.AddSeparator();

            var openArchiveMenu = _commandList.Add(
                SurveillanceCellCommands.OpenArchive,
                isPopular: false);

            openArchiveMenu.ChildCommands.Add(SurveillanceCellCommands.OpenLocalArchive, isPopular: false);
            // Device archive appears only for non-IPC devices or multi-channel devices. For
            // example, a single-channel IPC device shows just the local archive, while a
            // two-channel IPC device shows both.
            if (Channel.CoupledDevice.DeviceTypeId != (int)MarshalDeviceType.IPC || Channel.CoupledDevice.Channels.Count > 1)
            {
                openArchiveMenu.ChildCommands.Add(SurveillanceCellCommands.OpenDeviceArchive, isPopular: false);   
            }
               
            _commandList.AddSeparator();

            var streamTypeMenu = _commandList.Add(
                SurveillanceCellCommands.ChangeStreamType,
                isPopular: false);

            // The two stream checkboxes show the current stream; a stream type other than these
            // two leaves both unchecked.
            streamTypeMenu.ChildCommands.AddCheckbox(
                SurveillanceCellCommands.MainStreamType,
                new CheckboxCommandState(_streamType == MarshalStreamTypes.MainStream),
                isPopular: false);
            streamTypeMenu.ChildCommands.AddCheckbox(
                SurveillanceCellCommands.ExtraStreamType,
                new CheckboxCommandState(_streamType == MarshalStreamTypes.ExtraStream1),
                isPopular: false);

            var aspectRatioMenu = _commandList.Add(
                SurveillanceCellCommands.AspectRatio,
                isPopular: false);
            
            // The aspect ratio checkboxes are complementary, so exactly one is checked.
            aspectRatioMenu.ChildCommands.AddCheckbox(
                SurveillanceCellCommands.AspectRatioOriginal,
                new CheckboxCommandState(SurvCell.KeepAspectRatio),
                isPopular: false);
            aspectRatioMenu.ChildCommands.AddCheckbox(
                SurveillanceCellCommands.AspectRatioAllCell,
                new CheckboxCommandState(!SurvCell.KeepAspectRatio),
                isPopular: false);

            // These two items are not gated by channel rights in CanExecute, only by the
            // surveillance edit permission.
            _commandList.Add(SurveillanceCellCommands.Close, isPopular: false);
            _commandList.Add(SurveillanceCommands.CloseAll, isPopular: false);

            return _commandList;
        }

        /// <summary>
        /// Можно ли выполнить команду
        /// </summary>
        public virtual bool CanExecute(ICommand command)
        {
            // Close and CloseAll are checked first, so a user without channel access can still
            // close cells when surveillance editing is allowed.
            if (command.Id == SurveillanceCellCommands.Close || command.Id == SurveillanceCommands.CloseAll)
            {
                return UserSecurityOperationsHelper.IsSurveillanceEditAvailable;
            }
            // Every other command is blocked for a channel the user cannot access.
            if (_isAllowChannel == false)
            {
                return false;
            }
            // Разрешить включение ручной записи только при привязанном к каналу ActiveRecordingFolder
            if (_isAssignedToFolder == false && command.Id == SurveillanceCellCommands.EnableManualRecording)
            {
                return false;
            }
            if (command.Id == SurveillanceCellCommands.OpenArchive)
            {
                return UserSecurityOperationsHelper.IsArchiveAvailable;
            }
            // Commands the dispatcher does not handle default to executable.
            bool canExecute = false;
            if (_dispatcher.TryCanExecute(command, out canExecute))
            {
                return canExecute;
            }
            return true;
        }

        /// <summary>
        /// Подготовка к выполнению команды
        /// </summary>
        public virtual bool BeforeExecute(ICommand command)
        {
            // Re-runs CanExecute so that a command which became unavailable after the menu was
            // shown is rejected before it runs.
            if (!CanExecute(command))
            {
                return false;
            }

            bool beforeExecute;
            if (_dispatcher.TryBeforeExecute(command, out beforeExecute))
            {
                return beforeExecute;
            }
            return true;
        }

        /// <summary>
        /// Выполнить команду
        /// </summary>
        public virtual void Execute(ICommand command)
        {
            // Ids not listed here are ignored; derived classes can override to add more.
            if (command.Id == SurveillanceCellCommands.Close)
            {
                Close();
            }
            else if (command.Id == SurveillanceCommands.CloseAll)
            {
                CloseAll();
            }
            else if (command.Id == SurveillanceCellCommands.MainStreamType)
            {
                SetNewStreamType(command, MarshalStreamTypes.MainStream);
            }
            else if (command.Id == SurveillanceCellCommands.ExtraStreamType)
            {
                SetNewStreamType(command, MarshalStreamTypes.ExtraStream1);
            }
            else if (command.Id == SurveillanceCellCommands.AspectRatioOriginal)
            {
                SetAspectRatio(command, true);
            }
            else if (command.Id == SurveillanceCellCommands.AspectRatioAllCell)
            {
                SetAspectRatio(command, false);
            }
            else if (command.Id == SurveillanceCellCommands.RestartVideo)
            {
                RestartVideo();
            }
            else if (command.Id == SurveillanceCellCommands.OpenLocalArchive)
            {
                OpenLocalArchive();
            }
            else if (command.Id == SurveillanceCellCommands.OpenDeviceArchive)
            {
                OpenDeviceArchive();
            }
            else if (command.Id == SurveillanceCellCommands.SoundSwitchOn)
            {
                SoundSwitchOn(command);
            }
            else if (command.Id == SurveillanceCellCommands.EnableManualRecording)
            {
                EnableManualRecording(command);
            }
            else if (command.Id == SurveillanceCellCommands.MakeSeriesPictures)
            {
                MakeSeriesPictures(command);
            }
        }

        /// <summary>
        /// Метод для обновления команд, которые имеют динамически изменяемое состояние
        /// </summary>
        /// <param name="command">Изменяемая команда</param>
        void ICommandHandler.Update(ICommand command)
        {
            // Both dynamic commands get new names and hotkey descriptions; the recording item also
            // gets its folder-dependent hint, glyph and colour.
            if (command.Id == SurveillanceCellCommands.EnableManualRecording 
                || command.Id == SurveillanceCellCommands.MakeSeriesPictures)
            {
                ChangeNamesWhenChangingSettings();
            }
            if (command.Id == SurveillanceCellCommands.EnableManualRecording)
            {
                HintForManualRecording();
            }
        }

        /// <summary>
        /// Устанавливает в указанный тип потока
        /// </summary>
        /// <param name="command">Команда меню</param>
        /// <param name="newStreamType">Новый тип потока</param>
        private void SetNewStreamType(ICommand command, MarshalStreamTypes newStreamType)
        {
            // Если новый тип потока совпадает с текущим или уже идет его установка, ничего делать не нужно
            if (StreamType == newStreamType || _view.IsChangeStream)
            {
                return;
            }
            // The stored cell setting is updated with the stream, so the selection persists and
            // IsSimilar sees it.
            MarshalStreamTypes oldStreamType = StreamType;
            StreamType = newStreamType;
            SurvCell.SelectedStreamTypeId = (int)newStreamType;
            _view.SetNewStreamType(oldStreamType, newStreamType);

            // The opposite stream checkbox is the dependent one: choosing MainStream unchecks
            // ExtraStreamType, and choosing ExtraStream1 unchecks MainStreamType.
            var depencyCommandId = newStreamType == MarshalStreamTypes.MainStream
                ? SurveillanceCellCommands.ExtraStreamType
                : SurveillanceCellCommands.MainStreamType;
            // A null command skips the menu update; the stream is still switched.
            if (command != null)
            {
                ResetStateDepencyMenuCommand(command, depencyCommandId);
            }
        }

        /// <summary>
        /// Устанавливает значение соотношения сторон
        /// </summary>
        /// <param name="command">Команда меню, по которой была инициирована операция</param>
        /// <param name="isOriginal">Флаг, указывающий устанавливать ли соотношение сторон, как у исходного видеопотока</param>
        private void SetAspectRatio(ICommand command, bool isOriginal)
        {
            // Clicking the already active ratio does nothing, which keeps the checkbox pair from
            // flipping out of step.
            if (SurvCell.KeepAspectRatio == isOriginal)
            {
                return;
            }
            SurvCell.KeepAspectRatio = isOriginal;
            _view.SetAspectRatio(isOriginal);

            Guid depencyCommandId = isOriginal
                ? SurveillanceCellCommands.AspectRatioAllCell
                : SurveillanceCellCommands.AspectRatioOriginal;
            ResetStateDepencyMenuCommand(command, depencyCommandId);
        }

        /// <summary>
        /// Перезапуск видеопотока
        /// </summary>
        private void RestartVideo()
        {
            // Asks the server to reconnect only the stream type currently shown by this cell.
            var types = new List<MarshalStreamTypes>() { _streamType };
            ChannelReconnectServerTask.RunAsync(Channel.Server.ServerId, Channel.CreateMarshal(false), types);
        }

        private void OpenLocalArchive()
        {
            _view.OpenLocalArchive();
        }

        private void OpenDeviceArchive()
        {
            _view.OpenDeviceArchive();
        }

        /// <summary>
        /// Toggles according to the local flag; the guards in StartRecord and StopRecord still
        /// apply.
        /// </summary>
        private void EnableManualRecording(ICommand command)
        {
            if (_isManualRecord == false)
            {
                StartRecord();
            }
            else
            {
                StopRecord();
            }
        }

        private void MakeSeriesPictures(ICommand command)
        {
            SaveSnapshot();
            // Closes the context menu after the snapshot series is started.
            _view.ContextMenuStripClose();
        }

        /// <summary>
        /// Обновляет состояние зависимой команды меню по ее идентификатору
        /// </summary>
        /// <param name="command">Команда меню, по которой была инициирована операция</param>
        /// <param name="depencyCommandId">Идентификатор зависимой команды меню, состояние которой будет обновлено</param>
        private void ResetStateDepencyMenuCommand(ICommand command, Guid depencyCommandId)
        {
            // The clicked checkbox flips, and the dependent one takes the opposite value. Example:
            // MainStream goes from unchecked to checked, so ExtraStreamType becomes unchecked.
            var checkboxState = command.State as CheckboxCommandState;
            checkboxState.IsChecked = !checkboxState.IsChecked;

            // Guid.Empty means there is no dependent command, so only the clicked checkbox
            // changes.
            if (depencyCommandId == Guid.Empty)
            {
                return;
            }
            var depencyCommand = _commandList.Get(depencyCommandId);
            var depencyCheckboxState = depencyCommand.State as CheckboxCommandState;
            depencyCheckboxState.IsChecked = !checkboxState.IsChecked;
        }

        /// <summary>
        /// Получение имени переключателя звука для контекстного меню
        /// </summary>
        /// <param name="isEnable">Включен ли звук</param>
        /// <returns>Имя переключателя звука для контекстного меню</returns>
        private string GetSwitchSoundName(bool isEnable)
        {
            // When sound is on, the item offers to mute; when it is off, it offers to unmute.
            return isEnable
                ? Resources.BaseSurveillanceCellController_MuteSoundCommand
                : Resources.BaseSurveillanceCellController_UnmuteSoundCommand;
        }
        /// <summary>
        /// Получение имени переключателя записи для контекстного меню
        /// </summary>
        /// <param name="isEnable">Включена ли запись</param>
        /// <returns>Имя переключателя записи для контекстного меню</returns>
        private string GetSwitchRecordName(bool isEnable)
        {
            return isEnable ? Resources.StopRecording : Resources.StartRecording;
        }

        /// <summary>
        /// Применение настроек
        /// </summary>
        /// <param name="configCellVideoVm">ViewModel с настройками</param>
        private void ApplyViewSettings(IConfigCellVideoVm configCellVideoVm)
        {
            if(_view == null) return;
            _view.SetOverPanelSettings(configCellVideoVm);
        }

        /// <summary>
        /// Изменение текста
        /// </summary>
        private void ChangeNamesWhenChangingSettings()
        {
            // Does nothing until the menu is built. The hotkey lookup runs inside the UI callback
            // here, so it reads the settings at the moment the callback runs.
            if (_commandList != null && _commandList.Count > 0)
            {
                var commandRecord = _commandList.Get(SurveillanceCellCommands.EnableManualRecording);
                var stateRecordingState = commandRecord.State as NameAndDescriptionCommandState;
                if (stateRecordingState != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        stateRecordingState.Name = _isManualRecord ? Resources.StopRecording : Resources.StartRecording;
                        string hotKeysForRecording = MatchingHotkeysHelper.MatchingForRecording();
                        stateRecordingState.Description = hotKeysForRecording;
                    });
                }
                var commandSeriesPictures = _commandList.Get(SurveillanceCellCommands.MakeSeriesPictures);
                var stateSeriesPicturesState = commandSeriesPictures.State as NameAndDescriptionCommandState;
                if (stateSeriesPicturesState != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        string hotKeysForScreenshot = MatchingHotkeysHelper.MatchingForScreenshot();
                        stateSeriesPicturesState.Description = hotKeysForScreenshot;
                    });
                }
            }
        }

        /// <summary>
        /// Подсказка "Включить запись" для каналов с не привязанной папкой
        /// </summary>
        private void HintForManualRecording()
        {
            if (_commandList != null && _commandList.Count > 0)
            {
                var commandRecord = _commandList.Get(SurveillanceCellCommands.EnableManualRecording);
                var stateRecordingState = commandRecord.State as NameAndDescriptionCommandState;
                if (stateRecordingState != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Without a linked folder the item gets an alarm glyph, an explanatory
                        // hint and lighter grey text; with a folder the glyph and hint are cleared
                        // and the text is dark grey.
                        stateRecordingState.Glyph = _isAssignedToFolder ? null : Resources.IconAlarm;
                        stateRecordingState.Hint = _isAssignedToFolder ? "" : Resources.CanNotRecordLong;
                        var darkGrayColor = System.Drawing.Color.FromArgb(255, 51, 51, 51);
                        var grayColor = System.Drawing.Color.FromArgb(255, 153, 153, 153);
                        stateRecordingState.ForeColor = _isAssignedToFolder ? darkGrayColor : grayColor;
                    });
                }
            } 
        }

        /// <summary>
        /// Загрузить параметры потока
        /// </summary>
        private void LoadStreamParams()
        {
            // Devices with RTSP enabled are skipped, so their codec and fps labels are not touched
            // here.
            if (SurvCell.Channel.CoupledDevice.RtspEnabled)
            {
                return;
            }
            // The stream type is captured now, so a later stream switch does not change what this
            // task polls.
            var type = _streamType;
            // Отменяем предыдущий таск, запрашивающий параметры потока
            if (_sourceLoadParams != null && !_sourceLoadParams.IsCancellationRequested)
            {
                _sourceLoadParams.Cancel();
            }
            _sourceLoadParams = new CancellationTokenSource();

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // The placeholder codec value doubles as the "not known yet" marker: the loop
                // stops at the first reading whose codec differs from it.
                string codec = "n\\a";
                int fps = 0;
                _view.SetCodec(codec);
                _view.SetFps(fps);
                // Up to 30 attempts 5 seconds apart, which is about two and a half minutes of
                // polling. If no real codec arrives, the placeholders are shown again at the end.
                for (int i = 0; i < 30; i++)
                {
                    if (_sourceLoadParams != null && _sourceLoadParams.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    StreamInfoHelper streamInfo;
                    string c;
                    int f;
                    try
                    {
                        streamInfo = SurvCell.Channel.GetStreamInfo(type);
                        c = streamInfo.EncodeMode;
                        f = streamInfo.FrameRate;

                        if (codec.Equals(c, StringComparison.OrdinalIgnoreCase) == false)
                        {
                            codec = c;
                            fps = f;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        break;
                    }
                    Thread.Sleep(5000);
                }

                _view.SetCodec(codec);
                _view.SetFps(fps);
            }, _sourceLoadParams.Token).ContinueWith((task) =>
            {
                _sourceLoadParams.Dispose();
                _sourceLoadParams = null;
            }, _sourceLoadParams.Token);
        }

        /// <summary>
        /// Получить всплывающую подсказку для кнопки "Выбор активного релиза".
        /// </summary>
        /// <param name="types">Активные типы записи</param>
        /// <returns>Всплывающая подсказка для кнопки "Выбор активного релиза".</returns>
        private string GetAnyToggleToolTip(ICollection<MarshalRecordEventType> types)
        {
            // With no active types, a fixed "not recording" text is returned instead of the
            // formatted list.
            if (types.Count == 0)
            {
                return Resources.SurvCellViewModel_AnyToggleToolTipNotRecord;
            }
            var sb = new StringBuilder();
            foreach (var type in types)
            {
                // Each type goes on its own line. For example, Alarm then ManualRecord gives a
                // line break, the alarm text, another line break and the manual text, all inserted
                // into the format string. A type missing from the switch adds only a blank line.
                sb.AppendLine();
                switch (type)
                {
                    case MarshalRecordEventType.Alarm:
                        sb.Append(Resources.StatusAlarm);
                        break;
                    case MarshalRecordEventType.ExternalClient:
                        sb.Append(Resources.StatusExternalClient);
                        break;
                    case MarshalRecordEventType.ManualRecord:
                        sb.Append(Resources.StatusHandle);
                        break;
                    case MarshalRecordEventType.MoveDetection:
                        sb.Append(Resources.StatusMove);
                        break;
                    case MarshalRecordEventType.Ordinary:
                        sb.Append(Resources.StatusSchedule);
                        break;
                }
            }

            return string.Format(Resources.SurvCellViewModel_AnyToggleToolTip, sb);
        }

        /// <summary>
        /// Получить типы записи потока
        /// </summary>
        private List<MarshalRecordEventType> GetRecordTypes()
        {
            // Active recording types for this channel on its server, as tracked by the shared
            // recording-channel servers.
            return _recordingChannelServers.GetTypes(Channel.Server.ServerId, Channel.Guid);
        }

        private void SetStatus(StreamStatus status)
        {
            if (_view == null)
            {
                return;
            }
            // Inactive leaves the displayed text unchanged, Active clears it, and the two fault
            // states show a message; any other value throws.
            switch (status)
            {
                case StreamStatus.Inactive:
                    break;
                case StreamStatus.Active:
                    _view.SetStatus("");
                    break;
                case StreamStatus.VideoTimeoutFault:
                    _view.SetStatus(Resources.SurvCell_PlayerMessage_VideoUnavailable);
                    break;
                case StreamStatus.TryConnecting:
                    _view.SetStatus(Resources.SurvCell_PlayerMessage_TryConnecting);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// IdReader для ретранслятора, чтобы разные экземпляры ячеек с одним каналом Id меняли статус видеопотока.
        /// </summary>
        public Guid GetIdentificator { get; private set; }

        public StreamStatus StreamStatus { get; protected set; }

        public void SendStatus(Guid channel, MarshalStreamTypes type, StreamStatus status)
        {
            // Statuses for other channels are dropped, as are statuses for another stream type
            // unless the view is switching streams.
            if (channel != Channel.Guid || (type != StreamType && !_view.IsChangeStream))
            {
                return;
            }
            StreamStatus = status;

            // TryConnecting and Inactive reach the shared perimeter status only when
            // GetCountReader returns zero for this channel, type and identificator; other statuses
            // are always forwarded. The cell's own status and text are updated in either case.
            if (status == StreamStatus.TryConnecting || status == StreamStatus.Inactive)
            {
                if (RetranslatorReaderFactory.GetCountReader(channel, type, GetIdentificator) == 0)
                {
                    _systemPerimeters.UpdateStatus(channel, type, status);
                }
            }
            else
            {
                _systemPerimeters.UpdateStatus(channel, type, status);
            }
            
            SetStatus(status);
        }

        /// <summary>
        /// Можно ли отправлять команду переподключения
        /// </summary>
        public bool CanReconnectExecute(clChannel channel)
        {
            // A disposing cell, a missing channel or a channel with a different Guid ignores
            // reconnect events.
            if (_isDisposing || Channel == null || channel == null)
            {
                return false;
            }
            return Channel.Guid == channel.Guid;
        }

        public void ConsumeEvent(clChannel channel)
        {
            if (!CanReconnectExecute(channel))
            {
                return;
            }
            // A matching reconnect event restarts the view's video.
            _view.RestartVideo();
        }
        
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Repeated calls return at once; the flag is set before anything else so that
            // reconnect events arriving during teardown are rejected.
            if (_isDisposing)
            {
                return;
            }
            _isDisposing = true;
            _recordingChannelServers.OnRecordingChannelChanged -= _recordingChannelServers_OnRecordingChannelChanged;
            _systemPerimeters.OnPerimeterChanged -= _systemPerimeters_OnPerimeterChanged;
            _systemPerimeters.OnPerimeterChannelChanged -= _systemPerimeters_OnPerimeterChannelChanged;
            _configCellVideoVm.OnVideoPanelSettingChanged -= _configCellVideoVm_OnVideoPanelSettingChanged;
            _configHotkeysCellVideoVm.OnVideoPanelSettingHotkeysChanged -= _configHotkeysCellVideoVm_OnOnVideoPanelSettingHotkeysChanged;
            ReconnectEventProducer.Instance.UnSubscribe(this);
            _ptzVm.Dispose();
            _cellSnapshotHelper.Dispose();
            // Close removes the cell from the panel and stops the video; DisposeInternal then lets
            // derived classes release their own resources.
            Close();
            DisposeInternal();
            // Отменяем таск по загрузке параметров потока
            if (_sourceLoadParams != null && !_sourceLoadParams.IsCancellationRequested)
            {
                _sourceLoadParams.Cancel();
                _sourceLoadParams.Dispose();
            }
        }

        /// <summary>
        /// Empty hook that derived classes override; it runs near the end of Dispose, after the
        /// cell has been closed.
        /// </summary>
        protected virtual void DisposeInternal()
        { }
        
        public override bool Equals(object obj)
        {
            // Only controllers with the same generic arguments can be equal, and only when they
            // share the per-instance identificator, so each controller equals only itself.
            var controller = obj as BaseSurveillanceCellController<TPanelController,TCellView>;
            if (controller == null)
            {
                return false;
            }
            return GetIdentificator.Equals(controller.GetIdentificator);
        }

        public override int GetHashCode()
        {
            // Mixes the identificator hash with the runtime type hash; equal objects share both,
            // so the hash agrees with Equals.
            return GetIdentificator.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
