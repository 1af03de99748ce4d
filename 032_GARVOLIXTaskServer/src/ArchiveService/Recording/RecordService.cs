/*
 * Tracks channel recordings as tasks and routes start, stop, restart and buffer commands to them,
 * running each task on a worker node when that node is registered and on the local dispatcher
 * otherwise. Every public start or stop resolves the channel's task through the shared
 * RecordingChannelHolder, then either sends that task a message or creates a new
 * NodeServerStartRecordTask. A periodic check finds tasks whose worker node is gone, closes the
 * files and events they left open, and starts the channel's recording again. The Restore paths
 * close open file and event rows by reading the file system and matching files to events by time.
 * Disposal stops the periodic check, aborts every held task and then disposes the managers and the
 * logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.RecordingChannelState;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.PluginCore.Results.Streams;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingChannels;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Helpers;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;

namespace GARVOLIX.TaskServer.ArchiveService.Recording
{
    /// <summary>
    /// Keeps no per-channel state of its own; channel-to-task mapping and progress data live in the
    /// shared holder, so each lookup here sees tasks registered by any caller.
    /// </summary>
    internal class RecordService : RecordingObject, IRecordService
    {
        #region Поля

        private readonly IArchiveSettingsImp _archiveSettingsImp;
        private readonly IRecordFolderImp _recordFolderImp;
        private readonly ISystemPerimeter _systemPerimeter;
        private readonly IArchiveCleanerManager _archiveCleanerManager;
        private readonly IRecordingEventManager _recordingEventManager;
        private readonly IArchiveEventRepository _archiveEventRepository;
        private readonly IRecordFileRepository _recordFileRepository;
        private readonly IRecordingLoggerImp _loggerImp;
        /// <summary>
        /// Process-wide singleton: maps channel Guid to the running task and its progress data
        /// (recording flag, event types, error flag).
        /// </summary>
        private readonly RecordingChannelHolder _recordingChannels = RecordingChannelHolder.Instance;

        /// <summary>
        /// Static, so the guard is shared by every RecordService instance in the process, not only
        /// this one.
        /// </summary>
        private static bool _isControlRecording;
        private readonly object _lockControlRecording = new object();
        /// <summary>
        /// Serializes the look-up-then-create step in StartInternal and StartWithBufferInternal;
        /// Monitor locks are re-entrant, so StartWithBufferInternal can call StartInternal while
        /// already holding it.
        /// </summary>
        private readonly object _lockStart = new object();
        /// <summary>
        /// Timer that runs ControlRecording; it is disposed first in DisposeObject so no check runs
        /// while tasks are being aborted.
        /// </summary>
        private readonly RecurrentTask _controlRecording;
        private bool _isDisposed;

        #endregion

        #region Свойства

        /// <summary>
        /// ID сервера
        /// </summary>
        private string ServerId
        {
            // Read on every access, so each new task is stamped with whatever server is current at
            // that moment.
            get { return ServerNodeParameters.Instance.CurrentServer.ServerId; }
        }

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор сервиса записи
        /// </summary>
        public RecordService(
            IArchiveSettingsImp archiveSettingsImp,
            IRecordFolderImp recordFolderImp,
            ISystemPerimeter systemPerimeter,
            IArchiveCleanerManager archiveCleanerManager,
            IRecordingEventManager recordingEventManager,
            IArchiveEventRepository archiveEventRepository,
            IRecordFileRepository recordFileRepository
        )
        {
            // Every dependency is checked before any field is set, so a null argument fails
            // construction before the timer below is created.
            ExceptionHelper.ThrowIfArgumentIsNull(archiveSettingsImp, "archiveSettingsImp is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordFolderImp, "recordFolderImp is null");
            ExceptionHelper.ThrowIfArgumentIsNull(systemPerimeter, "systemPerimeter is null");
            ExceptionHelper.ThrowIfArgumentIsNull(archiveCleanerManager, "archiveCleanerManager is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordingEventManager, "recordingEventManager is null");
            ExceptionHelper.ThrowIfArgumentIsNull(archiveEventRepository, "archiveEventRepository is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordFileRepository, "recordFileRepository is null");

            _archiveSettingsImp = archiveSettingsImp;
            _recordFolderImp = recordFolderImp;
            _systemPerimeter = systemPerimeter;
            _archiveCleanerManager = archiveCleanerManager;
            _recordingEventManager = recordingEventManager;
            _archiveEventRepository = archiveEventRepository;
            _recordFileRepository = recordFileRepository;
            // The logger is named after the runtime type, so a subclass would log under its own
            // name.
            _loggerImp = RecordingLoggerProvider.Create(GetType().Name);

            // The setting is in seconds; a value of 30 gives a check every 30 seconds.
            var settingTime = TimeSpan.FromSeconds(ServerNodeParameters.Instance.ServerParameters.RecordService_ControlRecordingInterval);

            _controlRecording = new RecurrentTask(settingTime, ControlRecording,
                "Control recording for events", true);
            // Started inside the constructor, so the periodic check is live as soon as the service
            // exists.
            _controlRecording.Start();
        }

        #endregion

        #region Методы

        public void Restore(DateTime dateLimit)
        {
            // Runs on a background task, so the caller returns before any row is closed.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                                      {
                                          // Files are closed first because RestoreEvents only
                                          // attaches files that already have a StopRecord, which
                                          // RestoreRecordFiles sets.
                                          List<MarshalRecordFile> rFiles = _recordFileRepository.GetEntitiesWithNullStopRecord(dateLimit).ToList();
                                          RestoreRecordFiles(rFiles);

                                          // Two sets are restored: events with no stop time, and
                                          // events whose start equals their stop, which
                                          // RestoreEvents reopens and recomputes.
                                          List<MarshalArchiveEvent> eventWithNullStop = _archiveEventRepository.GetEntitiesWithNullStopTime(dateLimit).ToList();
                                          List<MarshalArchiveEvent> eventsWithStartEqualsStop = _archiveEventRepository.GetAllWhereStartStopEquals(dateLimit).ToList();
                                          RestoreEvents(eventWithNullStop, eventsWithStartEqualsStop);
                                      });
        }

        public IArchiveCleanerManager CleanerStrategy
        {
            get { return _archiveCleanerManager; }
        }

        #region Start

        public void StartSync(MarshalChannel channel, MarshalRecordEventType eventType)
        {
            StartInternal(channel, eventType);
        }

        public void StartAsync(MarshalChannel channel, MarshalRecordEventType eventType)
        {
            // Same work as StartSync, but on a separate ThreadedTask named after the channel Guid,
            // so the caller does not wait for task creation or message delivery.
            var channelThread = new ThreadedTask(thread => StartInternal(channel, eventType), null, string.Format("record service async start channel Guid: {0}", channel.Guid), true);
            channelThread.Start();
        }
        #endregion

        #region
        public void StartSync(MarshalArchiveEvent archiveEvent)
        {
            StartInternal(archiveEvent);
        }

        public void StartAsync(MarshalArchiveEvent archiveEvent)
        {
            var channelThread = new ThreadedTask(thread => StartInternal(archiveEvent),
                                                    null,
                                                    string.Format("record service async start channel Guid: {0}", archiveEvent.ChannelGuid), true);
            channelThread.Start();
        }
        #endregion

        #region StartInBuffer


        public void StartWithBufferSync(Guid channelGuid)
        {
            StartWithBufferInternal(channelGuid);
        }

        public void StartWithBufferAsync(Guid channelGuid)
        {
            var channelThread = new ThreadedTask(thread => StartWithBufferInternal(channelGuid),
                                                    null,
                                                    string.Format("record in buffer service async start channel Guid: {0}", channelGuid), true);
            channelThread.Start();
        }

        #endregion

        public void StopSync(MarshalChannel channel, bool clearChannelRecordingQueueEvents = false)
        {
            // The holder maps at most one task to a channel; null means nothing is running for it.
            Guid? taskId = _recordingChannels.GetTaskIdByChannel(channel.Guid);

            if (taskId != null)
            {
                // The entry is removed whatever the send returns, unlike the stop paths below that
                // keep it on an undelivered message.
                SendTaskMsg(taskId.Value, new DisposeEventsMsg());
                _recordingChannels.Remove(taskId.Value);
            }

            // Clears events still queued for the channel in the event manager, independent of
            // whether a task existed.
            if (clearChannelRecordingQueueEvents)
            {
                _recordingEventManager.RemoveQueueEventsForChannel(channel.Guid);
            }
        }


        #region Stop
        public void StopSync(MarshalArchiveEvent archiveEvent)
        {
            StopInternal(archiveEvent);
        }

        public void StopAsync(MarshalArchiveEvent archiveEvent)
        {
            var channelThread = new ThreadedTaskPool(thread => StopInternal(archiveEvent),
                                                    null,
                                                    string.Format("record service async stop channel Guid: {0}", archiveEvent.ChannelGuid), true);
            channelThread.Start();
        }

        public void StopSync(MarshalChannel channel, MarshalRecordEventType eventType, DateTime? date = null)
        {
            StopInternal(channel, eventType, date);
        }

        public void StopAsync(MarshalChannel channel, MarshalRecordEventType eventType, DateTime? date = null)
        {
            var channelThread = new ThreadedTask(thread => StopInternal(channel, eventType, date),
                                                    null,
                                                    string.Format("record service async stop channel Id: {0}", channel.Guid), true);
            channelThread.Start();
        }
        #endregion

        #region StopInBuffer

        public void StopWriteToBufferAsync(Guid channelGuid)
        {
            var channelThread = new ThreadedTask(thread =>
            {
                // Lookup and send run on the worker thread, so the caller never waits on the task.
                Guid? taskId = _recordingChannels.GetTaskIdByChannel(channelGuid);

                if (taskId != null)
                {
                    SendTaskMsgResult result = SendTaskMsg(taskId.Value, new StopWithBufferMsg());
                    // NotFound means the task is already gone and Handled means it accepted the
                    // stop; both release the holder entry, while any other result leaves the
                    // channel mapped to its task.
                    if (result == SendTaskMsgResult.NotFound || result == SendTaskMsgResult.Handled)
                    {
                        _recordingChannels.Remove(taskId.Value);
                    }
                }
            },
                                                    null,
                                                    string.Format("record in buffer service async stop channel Guid: {0}", channelGuid), true);
            channelThread.Start();
        }
        #endregion

        public void StopAllEventsAsync(MarshalChannel mChannel, bool clearChannelRecordingQueueEvents = false )
        {
            var channelThread = new ThreadedTask(thread =>
            {
                // Walks every name of the enum and parses it back, so each event type gets its own
                // stop message, including Another.
                foreach (var eventType in Enum.GetNames(typeof(MarshalRecordEventType)))
                {
                    MarshalRecordEventType type = (MarshalRecordEventType)Enum.Parse(typeof(MarshalRecordEventType), eventType);
                    // Resolves to the (channel, type, date) overload with a null date, since the
                    // enum value cannot bind to the bool parameter of the other StopSync.
                    StopSync(mChannel, type);
                }
            },
                                                    null,
                                                    string.Format("record service StopAllEventsAsync channel Id: {0}", mChannel.Guid), true);

            channelThread.Start();

            // Runs on the calling thread right after the worker is started, without waiting for
            // the per-type stops to be sent.
            if (clearChannelRecordingQueueEvents)
            {
                _recordingEventManager.RemoveQueueEventsForChannel(mChannel.Guid);
            }
        }

        public void RestartAsync(MarshalChannel channel, MarshalRecordEventType eventType)
        {
            var channelThread = new ThreadedTaskPool(thread => RestartInternal(channel, eventType),
                                    null,
                                    String.Format("record service async restart channel Id: {0}", channel.Guid), true);
            channelThread.Start();
        }

        public bool IsRecording(Guid channelGuid)
        {
            // True only when progress data exists and its IsRecording flag is set; a channel with
            // a task but the flag off reports false.
            var progressData = _recordingChannels.GetProgressDataByChannel(channelGuid);

            return progressData != null && progressData.IsRecording;
        }

        public bool IsRecording(Guid guidChannel, MarshalRecordEventType eventType)
        {
            var progressData = _recordingChannels.GetProgressDataByChannel(guidChannel);

            // Checks the event-type list, not the IsRecording flag, so a channel can report a type
            // here while the overload above returns false.
            return progressData != null && progressData.Types.Contains(eventType);
        }

        public bool IsRecording(MarshalArchiveEvent archiveEvent)
        {
            // Ignores the event's own type and Guid; any recording on the channel counts.
            return IsRecording(archiveEvent.ChannelGuid);
        }

        public IEnumerable<MarshalRecordEventType> GetRecordingTypes(Guid guidChannel)
        {
            var progressData = _recordingChannels.GetProgressDataByChannel(guidChannel);

            // Returns an empty list rather than null when the channel has no progress data.
            return progressData != null ? progressData.Types : new List<MarshalRecordEventType>();
        }

        public MarshalArchiveEvent GetExternalEventFromQueue(Guid externalEventGuid)
        {
            // Falls back to null here and to an empty list below when no event manager is set.
            if (_recordingEventManager == null) return null;

            return _recordingEventManager.GetExternalEventFromQueue(externalEventGuid);
        }

        public List<MarshalRecordFile> GetRecordFileFromQueue(Guid eventGuid)
        {
            if (_recordingEventManager == null) return new List<MarshalRecordFile>();

            return _recordingEventManager.GetRecordFileFromQueue(eventGuid);
        }

        public List<Guid> RecordingChannelGuids
        {
            get
            {
                var chanels = _recordingChannels.GetChannels();

                return chanels.Select(channel => channel.Guid).ToList();
            }
        }

        public List<RecordingChannel> RecordingChannels
        {
            get
            {
                // Only progress data the holder reports as recording is considered, for both this
                // list and PreRecordingChannels.
                List<StartRecordProgressData> runStartRecordProgressDatas = _recordingChannels.GetAllIsRecording();

                // Another is stripped from each type list and a channel is kept only if some other
                // type remains; types [Another, Ordinary] yield a RecordingChannel with
                // [Ordinary], while [Another] alone is excluded and shows up in
                // PreRecordingChannels.
                return runStartRecordProgressDatas
                    .Where(
                        progressData => progressData.Types.Count(t => t != MarshalRecordEventType.Another) > 0)
                    .Select(progressData => new RecordingChannel(progressData.Channel, progressData.Types.Where(t => t != MarshalRecordEventType.Another).ToList())).ToList();
            }
        }

        public List<RecordingChannel> PreRecordingChannels
        {
            get
            {
                List<StartRecordProgressData> runStartRecordProgressDatas = _recordingChannels.GetAllIsRecording();

                // Keeps channels that have no types or exactly one type equal to Another, and
                // reports each of them with the single type Another.
                return runStartRecordProgressDatas
                    .Where(
                        progressData =>
                        !progressData.Types.Any() || (progressData.Types.Count() == 1 && progressData.Types[0] == MarshalRecordEventType.Another))
                    .Select(progressData => new RecordingChannel(progressData.Channel, new List<MarshalRecordEventType> { MarshalRecordEventType.Another })).ToList();
            }
        }

        public List<MarshalArchiveEvent> GetEvents ()
        {
            return _recordingEventManager.GetEvents();
        }

        public List<MarshalRecordFile> GetFiles()
        {
            return _recordingEventManager.GetFiles();
        }

        public void UpdateEventsFromNodes(List<MarshalArchiveEvent> events, List<MarshalRecordFile> files)
        {
            _recordingEventManager.UpdateEventsFromNodes(events, files);
        }

        #region Закрытые методы
        
        private void StartInternal(MarshalChannel channel, MarshalRecordEventType eventType)
        {
            // A new event starts now with no stop time, a fresh Guid and IsCreated set, on the
            // current server.
            MarshalArchiveEvent mview = new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer, channel, DateTime.Now, null, eventType) { IsCreated = true, Guid = Guid.NewGuid() };

            StartInternal(mview);
        }

        private void StartInternal(MarshalArchiveEvent archiveEvent)
        {
            try
            {
                // The channel carried by the event is preferred; the perimeter lookup is used only
                // when the event has none.
                MarshalChannel mChannel = archiveEvent.Channel ?? _systemPerimeter.GetChannel(archiveEvent.ChannelGuid);

                // Null when the channel has no assigned record folder; the null is passed on to
                // the new task as is.
                var folder = GetRecordFolder(mChannel);

                // Device name and channel name joined by a colon, used in log lines and passed to
                // the task.
                var channelDescription = string.Format("{0}:{1}", mChannel.CoupledDevice.Name, mChannel.Name);

                _loggerImp.Debug(Resource.RecordService_StartChannelRecordingEventAdded, channelDescription, mChannel.Guid, archiveEvent.StartTime, archiveEvent.EventType);

                // Taken by every start, buffer starts included, so two starts on a channel with no
                // task cannot both see none and create two tasks.
                lock (_lockStart)
                {
                    Guid? taskId = _recordingChannels.GetTaskIdByChannel(mChannel.Guid);

                    // An existing task receives the event as an AddEventMsg, so one task carries
                    // all events of a channel.
                    if (taskId != null)
                    {
                        SendTaskMsg(taskId.Value, new AddEventMsg(archiveEvent));
                    }
                    else
                    {
                        _loggerImp.Debug(Resource.RecordService_CreateStreamRecordingChannel, channelDescription, mChannel.Guid, archiveEvent.StartTime);

                        var writingLogMessages = ServerNodeParameters.Instance.ServerParameters.RecordService_IsLogger;

                        // A free TCP port between 20000 and 65535 is taken only for RTSP-enabled
                        // devices; otherwise 0 is passed.
                        var rtspReadingPort = mChannel.CoupledDevice.RtspEnabled ? FreePortLocator.GetFreeTcpPort(20000, 65535) : (ushort)0;

                        // Compared in lower case, so "TCP" and "tcp" both select TCP; any other
                        // value selects the other transport.
                        var rtspStreamingUseTcp = ServerNodeParameters.Instance.RtspBackendStreamingTransport.ToLower() == "tcp";

                        var rtspRecordingUseTcp = ServerNodeParameters.Instance.RtspRecordingTransport.ToLower() == "tcp";

                        var startRecordTask = new NodeServerStartRecordTask(ServerId, mChannel.CoupledDevice.VendorId, mChannel, archiveEvent, folder, channelDescription, writingLogMessages, rtspReadingPort, rtspStreamingUseTcp, rtspRecordingUseTcp);

                        // Registered before the task is started and while the start lock is held,
                        // so the next start on this channel finds the task and sends it a message
                        // instead of creating a second one.
                        _recordingChannels.AddOrUpdate(startRecordTask);

                        _loggerImp.Debug(Resource.RecordService_StartStreamRecordingChannel, mChannel.Guid, archiveEvent.StartTime);

                        startRecordTask.StartAsync();
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged with the channel and start time and then rethrown to the
                // caller, or to the worker thread for the async starts.
                _loggerImp.Error(Resource.RecordService_RecordingDidNotStart, archiveEvent.ChannelGuid,
                                 archiveEvent.StartTime,
                                 ex.Message, ex.StackTrace);
                throw;
            }
        }
        
        private void StopInternal(MarshalArchiveEvent archiveEvent)
        {
            // Same channel resolution as StartInternal: the event's channel first, the perimeter
            // only as fallback.
            MarshalChannel mChannel = archiveEvent.Channel ?? _systemPerimeter.GetChannel(archiveEvent.ChannelGuid);

            var data = new StopEventMsg(archiveEvent, mChannel);

            StopInternal(archiveEvent.ChannelGuid, data);
        }

        private void StopInternal(MarshalChannel channel, MarshalRecordEventType eventType, DateTime? date)
        {
            // A null date is carried in the message unchanged; what the task does with it is
            // decided on the receiving side.
            var data = new StopEventByTypeMsg(channel, eventType, date);

            StopInternal(channel.Guid, data);
        }

        private void StopInternal(Guid channel, BpMsg msg)
        {
            try
            {
                var taskId = _recordingChannels.GetTaskIdByChannel(channel);

                if (taskId != null)
                {
                    SendTaskMsgResult result = SendTaskMsg(taskId.Value, msg);

                    // The holder entry is dropped only when the task is gone or handled the stop;
                    // other results keep it so a later stop can reach the same task.
                    if (result == SendTaskMsgResult.NotFound || result == SendTaskMsgResult.Handled)
                    {
                        _recordingChannels.Remove(taskId.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                _loggerImp.Error(Resource.RecordService_ErrorOccurredWhileStoppingRecording, channel, ex.Message, ex.StackTrace);
                throw;
            }
        }

        private void RestartInternal(MarshalChannel channel, MarshalRecordEventType eventType)
        {
            try
            {
                Guid? taskId = _recordingChannels.GetTaskIdByChannel(channel.Guid);

                if (taskId != null)
                {
                    // The channel and its folder are reloaded from the perimeter and the injected
                    // folder service, so the restart uses current settings rather than the
                    // caller's copy.
                    MarshalChannel mChannel = _systemPerimeter.GetChannel(channel.Guid);
                    MarshalRecordFolder folder = _recordFolderImp.GetRecordFolder(mChannel.Guid);
                    SendTaskMsg(taskId.Value, new RestartTypeMsg(mChannel, eventType, folder));

                }
                else
                {
                    // Without a running task a restart becomes a plain start with a new event of
                    // the given type.
                    StartInternal(channel, eventType);
                }
            }

            catch (Exception ex)
            {
                _loggerImp.Error(Resource.RecordService_ErrorOccurredWhileRestartingRecord, channel.Guid, ex.Message, ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Starts pre-record buffering. The lock is the one StartInternal takes, so a buffer start
        /// and any other start cannot both see no task and create two tasks.
        /// </summary>
        private void StartWithBufferInternal(Guid channelGuid)
        {
            lock (_lockStart)
            {
                // The lookup and the possible creation below happen under one lock, so only one
                // task can be created for the channel.
                Guid? taskId = _recordingChannels.GetTaskIdByChannel(channelGuid);

                if (taskId != null)
                {
                    MarshalChannel mChannel = _systemPerimeter.GetChannel(channelGuid);

                    SendTaskMsg(taskId.Value, new StartWithBufferMsg(mChannel));
                }
                else
                {
                    MarshalChannel channel = _systemPerimeter.GetChannel(channelGuid);

                    // Buffering with no task starts a recording under a new event of type Another,
                    // which the recording lists above treat as pre-recording.
                    MarshalArchiveEvent archiveEvent =
                    new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer, channel, DateTime.Now, null, MarshalRecordEventType.Another) { IsCreated = true, Guid = Guid.NewGuid() };

                    // Re-enters the same lock on the same thread, which Monitor allows.
                    StartInternal(archiveEvent);

                }
            }
        }

        private void StopAllAsync()
        {
            // Loops on the calling thread and aborts each held task through the local
            // TaskDispatcher by its task Id; holder entries are not removed here.
            foreach (var runningTask in RecordingChannelHolder.Instance.GetAll())
            {
                _loggerImp.Debug(Resource.RecordService_RecordingChannelStopped, runningTask.Value.Channel);
                TaskDispatcher.Instance.AbortTask(runningTask.Key);
            }
        }

        private MarshalRecordFolder GetRecordFolder(MarshalChannel channel)
        {
            // Resolves the folder service from the IoC container on each call instead of using the
            // injected folder service.
            if (channel.AssignedRecordFolderGuid != null)
            {
                return IoCServiceServer.Instance.Get<IRecordFolderImp>().GetByGuid(channel.AssignedRecordFolderGuid.Value);
            }
            return null;
        }

        private void ControlRecording()
        {
            // Skips the run if a check is already in progress or the service has been disposed.
            if (_isControlRecording || _isDisposed)
                return;

            // Set before TryEnter; it is cleared in the finally below only when the lock was
            // taken.
            _isControlRecording = true;

            // Waits up to 500 ms for the lock; if another check holds it longer, this run does
            // nothing.
            if (Monitor.TryEnter(_lockControlRecording, 500))
            {
                try
                {
                    // Only tasks reported as running on a worker node are checked; local tasks are
                    // not visited here.
                    IEnumerable<NodeServerStartRecordTask> startRecordTasks = _recordingChannels.GetRunningOnSatelliteTasks();

                    foreach (var task in startRecordTasks)
                    {
                        // Disposal can happen mid-loop; returning here still goes through the
                        // finally, which clears the flag and releases the lock.
                        if(_isDisposed) return;

                        try
                        {
                            SatelliteMetadata nodeMetadata;
                            SatelliteHolder.Instance.TryGetValue(task.ServerId, out nodeMetadata);

                            var channel = _systemPerimeter.GetChannel(task.Channel.Guid);

                            // && binds tighter than ||, so a node counts as dead when it is not
                            // registered, or when it has a positive process Id and no such process
                            // exists; a process Id of 0 or less skips the process check.
                            if (nodeMetadata == null || nodeMetadata.IdProccess > 0 && !IsExistProcess(nodeMetadata.IdProccess))
                            {
                                _loggerImp.Debug(Resource.RecordService_NodeNotAccessible, channel.Guid);
                                // Dropped from the holder first, so the restarts below do not find
                                // the dead task and create new ones.
                                _recordingChannels.Remove(task.Id);

                                // Closes the files and events the dead node left open for this
                                // channel. It runs before the restarts are issued, so the
                                // restarted recording's own open rows are not picked up here.
                                Restore(channel.Guid);

                                // Pre-record buffering is restarted only when the channel's
                                // pre-record settings exist and are enabled.
                                if (channel.PreRecordSettings != null && channel.PreRecordSettings.IsEnabled)
                                {
                                    StartWithBufferAsync(channel.Guid);
                                }

                                // Scheduled channels get a new Ordinary recording; other record
                                // modes are not restarted here.
                                if (channel.RecordSettings.RecordMode == RecordMode.Schedule)
                                {
                                    StartInternal(channel, MarshalRecordEventType.Ordinary);
                                }
                            }
                            else
                            {
                                // For a live node, only a task whose progress data carries the
                                // error flag is restarted, and the restart goes to the same task
                                // Id.
                                StartRecordProgressData progressData = _recordingChannels.GetProgressDataByChannel(channel.Guid);

                                if (progressData != null && progressData.IsError)
                                {
                                    _loggerImp.Debug(Resource.RecordService_RestartingChannelEntry, progressData.Channel);
                                    SendTaskMsg(task.Id, new RestartTypeMsg(channel));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are logged per task and the loop goes on, so one bad channel
                            // does not stop the check of the others.
                            _loggerImp.Error(ex.Message);
                            _loggerImp.Error(ex.StackTrace);
                        }
                    }
                }
                finally
                {
                    _isControlRecording = false;
                    Monitor.Exit(_lockControlRecording);
                }
            }
        }

        /// <summary>
        /// Sends a message to a task on the worker node that owns it, or to the local dispatcher
        /// when the task is unknown or its node is not registered. The caller waits at most five
        /// seconds. Any exception inside the send becomes SendTaskMsgResult.NotReceived, so callers never
        /// see it.
        /// </summary>
        private SendTaskMsgResult SendTaskMsg(Guid taskId, BpMsg msg)
        {
            var thread = new ThreadedTask<SendTaskMsgResult>(
                (thd) =>
                    {
                        try
                        {
                            // Tasks not in the holder, or whose ServerId matches no registered
                            // node, fall through to the local dispatcher below.
                            var task = _recordingChannels.GetTaskById(taskId);

                            if (task != null)
                            {
                                var satelliteMetadata =
                                    SatelliteHolder.Instance.GetByServerId(task.ServerId);

                                // A registered node gets the message through its own process
                                // dispatcher, keyed by the same task Id.
                                if (satelliteMetadata != null)
                                {
                                    return ServerNodeManager.GetProcessDispatcher(satelliteMetadata).SendTaskMsg(taskId, msg);
                                }
                            }

                            return TaskDispatcher.Instance.SendTaskMsg(taskId, msg);
                        }
                        catch
                        {
                            return SendTaskMsgResult.NotReceived;
                        }
                    }, null, "send record meassage to satellite", true);

            thread.Start();
            // Blocks the calling thread for at most five seconds, and the result is read right
            // after.
            thread.WaitFor(TimeSpan.FromSeconds(5));

            return thread.GetResult();
        }

        private void Restore(Guid channelGuid)
        {
            try
            {
                // Unlike Restore(DateTime), these queries filter by channel and stay lazy; they
                // run as the loops below enumerate them.
                var rFiles = _recordFileRepository.GetEntitiesWithNullStopRecord(channelGuid);

                RestoreRecordFiles(rFiles);

                IEnumerable<MarshalArchiveEvent> eventWithNullStop = _archiveEventRepository.GetEntitiesWithNullStopTime(channelGuid);
                IEnumerable<MarshalArchiveEvent> eventsWithStartEqualsStop = _archiveEventRepository.GetAllWhereStartStopEquals(channelGuid);
                RestoreEvents(eventWithNullStop, eventsWithStartEqualsStop);


            }
            catch (Exception ex)
            {
                // Errors are only logged, so the caller in ControlRecording goes on to restart the
                // channel either way.
                _loggerImp.Error(ex.Message);
                _loggerImp.Error(ex.StackTrace);
            }
        }

        private bool IsExistProcess(int processId)
        {
            try
            {
                // Process.GetProcessById throws ArgumentException when no process with that Id is
                // running; other exception types are not caught here.
                Process.GetProcessById(processId);

                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private void RestoreRecordFiles(IEnumerable<MarshalRecordFile> targetFiles)
        {
            foreach (var fileEntry in targetFiles)
            {
                // A row whose file no longer exists on disk is deleted instead of closed.
                if (!File.Exists(fileEntry.FilePath))
                {
                    _recordFileRepository.Delete(fileEntry);
                    continue;
                }

                string currentPath = fileEntry.FilePath;
                // The expected name is built from the file's StartRecord in the same directory,
                // joined with a backslash.
                string trueFilePath = Path.GetDirectoryName(fileEntry.FilePath)
                                      + "\\"
                                      + FileNamingHelper.GenerateFileName(fileEntry.StartRecord);

                FileInfo fileInfo = new FileInfo(currentPath);
                // The file's last write time is taken as the recording stop, so the row ends when
                // data last reached disk.
                fileEntry.StopRecord = fileInfo.LastWriteTime;

                // Renaming is attempted only when the current path differs byte for byte from the
                // expected one.
                if (string.CompareOrdinal(currentPath, trueFilePath) != 0)
                {
                    try
                    {
                        File.Move(currentPath, trueFilePath);
                        fileEntry.FilePath = trueFilePath;
                    }
                    catch (Exception exc)
                    {
                        // On a failed move the row keeps its old path and is still closed below
                        // with the new stop time.
                        Logger.Error(TaskServerResources.ArchiveManager_RestoreRecordFiles_CouldntRenameFileError,
                                     currentPath, trueFilePath, exc.GetType().Name);
                    }
                }

                // Saves the stop time and, after a successful rename, the new path.
                _recordFileRepository.SetStop(fileEntry);
            }
        }

        private void RestoreEvents(IEnumerable<MarshalArchiveEvent> eventsWithNullStop, IEnumerable<MarshalArchiveEvent> eventsWithStartEqualsStop)
        {
            // Open events are done first; the second set is then reopened and runs through the
            // same matching.
            RestoreEvents(eventsWithNullStop);

            foreach (var archiveEvent in eventsWithStartEqualsStop)
            {
                // Clearing the stop makes RestoreEvents treat these events as open, so their stop
                // is recomputed from files instead of left equal to their start.
                archiveEvent.StopTime = null;
            }

            RestoreEvents(eventsWithStartEqualsStop.ToList());
        }

        private void RestoreEvents(IEnumerable<MarshalArchiveEvent> targetEvents)
        {
            foreach (var targetEvent in targetEvents)
            {
                // Candidate files are those the repository links to this event Guid; the filter
                // below narrows them further.
                var relatedFiles = _recordFileRepository.GetByEventGuid(targetEvent.Guid);

                var tEventStart = targetEvent.StartTime;
                // An open event is matched against files up to the present moment.
                var tEventStop = targetEvent.StopTime ?? DateTime.Now;

                // Keeps closed files of the same channel whose span intersects the event and that
                // are not attached yet, ordered by stop time ascending.
                var recordFiles = relatedFiles.Where(
                    rf =>
                    rf.StopRecord != null && rf.ChannelGuid == targetEvent.ChannelGuid &&
                    IsIntersect(rf.StartRecord, rf.StopRecord.Value, tEventStart, tEventStop)).Where(
                    rf => !targetEvent.RecordFiles.Any(rrf => rrf.Guid == rf.Guid)
                    ).OrderBy(rf => rf.StopRecord).ToList();

                // Each added file moves the stop forward, so the last one leaves the latest stop;
                // files stopping at 10:05 and 10:10 give a stop of 10:10.
                foreach (var file in recordFiles)
                {
                    targetEvent.RecordFiles.Add(file);
                    targetEvent.StopTime = file.StopRecord;
                }

                // Still null means no new file matched, so the stop comes from files already
                // attached or, failing that, the event's start.
                if (targetEvent.StopTime == null)
                {
                    // Takes the latest StopRecord of the already attached files.
                    if (targetEvent.RecordFiles.Any())
                    {
                        targetEvent.StopTime = targetEvent.RecordFiles.OrderByDescending(rf => rf.StopRecord).First().StopRecord;
                    }
                    else
                    {
                        // With no files at all the event becomes zero-length, start equal to stop.
                        targetEvent.StopTime = targetEvent.StartTime;
                    }
                }

                _archiveEventRepository.Update(targetEvent);
            }
        }

        private bool IsIntersect(DateTime start1, DateTime stop1, DateTime start2, DateTime stop2)
        {
            // Each pair is ordered first, so reversed bounds still work; spans that only touch
            // count as overlapping, e.g. [10,20] and [20,30] give min(20,30)=20 >= max(10,20)=20.
            return Math.Min(Math.Max(start1.Ticks, stop1.Ticks), Math.Max(start2.Ticks, stop2.Ticks)) >=
                   Math.Max(Math.Min(start1.Ticks, stop1.Ticks), Math.Min(start2.Ticks, stop2.Ticks));
        }

        #endregion

        public static StreamInfoHelper GetParametersFromNode(MarshalChannel mChannel, MarshalStreamTypes mStreamType)
        {
            try
            {
                // Stream info is built from the channel's device, channel number, requested stream
                // type and audio flag.
                CurrentStreamInfo currentStreamInfo = mChannel.CoupledDevice.ToCurrentStreamInfo(mChannel.ChannelNumber, mStreamType, mChannel.IsEnableAudio);

                var factoryVendor = IoCServiceServer.Instance.Get<IVendorFactory>();
                // Blocks on the vendor call's Result, so this static method waits for the device's
                // answer.
                CurrentStreamResult stream = factoryVendor.GetCurrentStreamInformation(mChannel.CoupledDevice.VendorId, currentStreamInfo).Result;

                // Frame rate and encode mode text are returned only on a successful result; an
                // unsuccessful one falls to the same fallback as an exception.
                if (stream.ExecuteResult.IsSuccess)
                {
                    return new StreamInfoHelper(stream.Parameters.FrameRate, stream.Parameters.EncodeMode.ToString());
                }
            }
            catch
            {
                // Any exception, including one raised while waiting on the vendor call, yields a
                // frame rate of 0 and the fixed text.
                return new StreamInfoHelper(0, "n\\a");
            }
            return new StreamInfoHelper(0, "n\\a");
        }
        #endregion
       
        protected override void DisposeObject()
        {
            // The flag makes a second dispose a no-op and tells ControlRecording to stop
            // iterating.
            if (_isDisposed)
                return;

            _isDisposed = true;

            // The timer goes first so no new check starts while tasks are being aborted below.
            _controlRecording.Dispose();

            // Aborts run before the managers are disposed, and StopAllAsync logs each abort, so
            // the logger is disposed last.
            StopAllAsync();

            _recordingEventManager.Dispose();

            _archiveCleanerManager.Dispose();

            _loggerImp.Dispose();
        }
    }
}
