/*
 * Manages recording of one channel's stream to disk by keeping archive events queued in a
 * recording event manager and driving a single recording strategy that writes the stream. Start
 * calls queue an event and then either create and start a strategy or tell the existing one to
 * flush from the event's start time. Stop calls remove events and tear the strategy down once
 * nothing is queued, or only an Another event is. When the channel asks for pre-recording, the
 * strategy is kept and flushed instead. The buffer methods switch pre-recording on and off, and
 * Restart re-applies a new channel, folder and event set; the strategy reports file start, stop
 * and parameter changes back through two events that are forwarded to the event manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    /// <summary>
    ///     Класс ответственный за управление записью потока с одного канала на диск.
    /// </summary>
    internal class RecordingChannelThread : RecordingObject, IRecordingChannelThread
    {
        #region Fields

        /// <summary>
        /// Set on the first DisposeObject call so that any later call returns at once.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Taken by the start, stop, restart and buffer methods around work on _recordingStrategy.
        /// C# locks are reentrant, so RestartInternal and the type-based StopInternal can call the
        /// other locked methods on the same thread.
        /// </summary>
        private readonly object _lockStrategy = new object();

        /// <summary>
        ///     Канал, с которого идет запись.
        /// </summary>
        private MarshalChannel _channel;

        /// <summary>
        ///     Объект для записи в лог
        /// </summary>
        private readonly IRecordingLoggerImp _loggerImp;

        /// <summary>
        /// Resolved from the IoC container. It holds the queued archive events, answers the HasAny
        /// and Count checks that every decision here relies on, and receives file updates from the
        /// strategy; this object disposes it.
        /// </summary>
        private readonly IRecordingEventManager _recordingEventManager;
        /// <summary>
        /// A new source is created with each strategy and passed to it in its parameters.
        /// CancelToken cancels it when the strategy is dropped, and IsError reports an error only
        /// while it is not cancelled.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Built once in the constructor from the folder, channel, managers and connection
        /// settings. RestartInternal can swap its folder.
        /// </summary>
        private readonly RecordThreadParams _recordParams;

        /// <summary>
        /// Null while neither recording nor pre-recording runs. Readers outside the lock copy it to
        /// a local first, so the null check and the use see the same instance.
        /// </summary>
        private IRecordingPackageStrategy _recordingStrategy;

        /// <summary>
        /// The pre-record buffer size in bytes, read from the current channel's settings each time
        /// it is passed to EnableBuffer.
        /// </summary>
        private int MaxBufferSize
        {
            get { return _channel.PreRecordSettings.BufferSizeByte; }
        }

        /// <summary>
        /// Whether the running strategy itself buffers; this is false when there is no strategy.
        /// NeedUseBuffer instead reads the channel settings.
        /// </summary>
        private bool IsUseBuffer
        {
            get { var strategy = _recordingStrategy; return strategy != null && strategy.IsUseBuffer; }
        }

        /// <summary>
        /// Whether the channel settings ask for pre-recording. It supplies the buffer flag for new
        /// strategies and decides between a flush and a dispose on stop.
        /// </summary>
        public  bool NeedUseBuffer
        {
            get { return _channel != null && _channel.PreRecordSettings.IsEnabled; }
        }


        #endregion Fields

        #region - Ctor -

        /// <summary>
        /// Resolves the logger and the event manager but creates no strategy; the first start or
        /// StartWithBuffer does that. The isUseBuffer argument only goes into _recordParams, while
        /// the strategy's own buffer flag comes from NeedUseBuffer.
        /// </summary>
        public RecordingChannelThread( MarshalChannel channel,
                                       MarshalRecordFolder folder,
                                       bool isUseBuffer,
                                       bool isNeedLog,
                                       ushort rtspProxyPort,
                                       bool useTcpBackendRtspStreaming,
                                       bool useTcpForRecording
                                     )
        {
            _channel = channel;
            _loggerImp = RecordingLoggerProvider.Create(_channel, isNeedLog);
            _recordingEventManager = IoCServiceServer.Instance.Get<IRecordingEventManager>();
            // The cleaner manager is only needed inside _recordParams, so it is not kept in a
            // field.
            var archiveCleanerManager = IoCServiceServer.Instance.Get<IArchiveCleanerManager>();

            _recordParams = new RecordThreadParams( folder,
                                                    channel,
                                                    archiveCleanerManager,
                                                    _recordingEventManager,
                                                    isUseBuffer,
                                                    rtspProxyPort,
                                                    useTcpBackendRtspStreaming,
                                                    useTcpForRecording
                                                  );

        }

        #endregion - Ctor -

        #region - IIrecordingChannelThread impl -

        public MarshalChannel Channel
        {
            get { return _channel; }
        }

        /// <summary>
        /// The folder path reported by the strategy, or an empty string when none exists.
        /// </summary>
        public string Path
        {
            get
            {
                var strategy = _recordingStrategy;
                if (strategy == null)
                    return String.Empty;

                return strategy.Path;
            }
        }

        /// <summary>
        ///     Получить список текущих записываемых событий.
        /// </summary>
        public List<MarshalRecordEventType> Types
        {
            // Returns whatever the event manager lists; the list is not filtered by channel here.
            get { return _recordingEventManager.GetAllTypes(); }
        }

        /// <summary>
        ///     Производится ли запись.
        /// </summary>
        public bool IsRecording
        {
            get { var strategy = _recordingStrategy; return strategy != null && strategy.IsRecording; }
        }

        /// <summary>
        ///     Ошибка записи.
        /// </summary>
        public bool IsError
        {
            // True only when a strategy exists and reports an error while its token source exists
            // and is not cancelled, so a strategy being torn down reports no error.
            get { var strategy = _recordingStrategy; return strategy != null && strategy.IsError && _tokenSource != null && !_tokenSource.IsCancellationRequested; }
        }
        
        /// <summary>
        /// Both overloads end in StartInternal; the type overload first wraps the type into a new
        /// event stamped with the current time.
        /// </summary>
        public void Start(MarshalRecordEventType recordEventType)
        {
            StartInternal(recordEventType);
        }

        public void Start(MarshalArchiveEvent archiveEvent)
        {
            StartInternal(archiveEvent);
        }

        public void StartWithBuffer(MarshalChannel mChannel)
        {
            StartWithBufferInternal(mChannel);
        }

        public void StopWithBuffer()
        {
            StopWithBufferInternal();
        }

        /// <summary>
        /// eventType may be null when the restart is not tied to an event.
        /// </summary>
        public void Restart(MarshalChannel mChannel, MarshalRecordEventType? eventType, MarshalRecordFolder mFolder)
        {
            RestartInternal(mChannel, eventType, mFolder);
        }

        /// <summary>
        /// Returns true when this stop disposed the strategy. It also returns true when no strategy
        /// existed and no queued event still needs one.
        /// </summary>
        public bool Stop(MarshalArchiveEvent archiveEvent)
        {
            return StopInternal(archiveEvent);
        }

        /// <summary>
        /// Returns true only when no queued event still needs the strategy and the channel does not
        /// ask for pre-recording.
        /// </summary>
        public bool Stop(MarshalRecordEventType eventType, DateTime? date = default(DateTime?))
        {
            return StopInternal(eventType, date);
        }

        public void WriteErrorInLog(string message)
        {
            if (_loggerImp != null)
            {
                _loggerImp.Error(message);
            }
        }

        #endregion - IIrecordingChannelThread -

        #region - Impl -

        /// <summary>
        ///     Задать тип потока.
        /// </summary>
        /// <param name="streamType">Тип потока.</param>
        public void SetStreamType(MarshalStreamTypes streamType)
        {
            // Runs without the lock and is ignored when no strategy exists.
            var strategy = _recordingStrategy;
            if (strategy != null)
                strategy.SetStreamType(streamType);
        }

        /// <summary>
        ///     Запись таких событий, которые не имеют записи кадров.
        /// </summary>
        /// <param name="recordEventType">Тип события.</param>
        private void StartInternal(MarshalRecordEventType recordEventType)
        {
            // The new event is marked as created and given a fresh Guid, so the duplicate check
            // below compares only channel and type.
            var archiveEvent = new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer, _channel,
                DateTime.Now, null, recordEventType) {IsCreated = true, Guid = Guid.NewGuid()};

            StartInternal(archiveEvent);
        }

        /// <summary>
        ///     Подготовка к началу записи.
        /// </summary>
        /// <param name="archiveEvent">Архивное событие.</param>
        /// <param name="isRestart">Произошел ли перезапуск из-за какой-то причины.</param>
        private void StartInternal(MarshalArchiveEvent archiveEvent, bool isRestart = false)
        {
            lock (_lockStrategy)
            {
                // A new start is ignored when an event of this channel and type is already queued.
                // Restart replays set isRestart because those events are already in the queue.
                if (!isRestart && _recordingEventManager.HasAny(archiveEvent.ChannelGuid, archiveEvent.EventType))
                {
                    return;
                }


                // Выполняется ли предзапись для данного события
                var usePreRecord = IsUsePreRecord(archiveEvent);
                // While the strategy buffers, the event's start is moved back by the pre-record
                // duration in seconds. For example, with a Duration of 10, a start of 12:00:30
                // becomes 12:00:20, so the stored start covers the buffered footage.
                if (usePreRecord)
                {
                    archiveEvent.StartTime = archiveEvent.StartTime.AddSeconds(_channel.PreRecordSettings.Duration * -1);
                }

                _loggerImp.Debug(Resource.RecordingChannelThread_UseBuffer, archiveEvent.Guid,
                    _recordingEventManager.Count(), archiveEvent.StartTime, NeedUseBuffer);


                // добавляем событие в очередь
                _recordingEventManager.AddInQueue(archiveEvent);

                // Computed after AddInQueue, so the event just queued counts; for example, a newly
                // queued Ordinary event makes isWriteConstantly true.
                var isWriteConstantly = IsWriteConstantly();
                var isWriteEvent = IsWriteEvent();

                // Создаем стратегию записи, если все нормально.
                if (_recordingStrategy == null)
                {
                    // Creating a strategy also makes a new token source and subscribes to its two
                    // events. IsWriteEvent is set before StartAsync so the strategy begins with
                    // the right mode.
                    _recordingStrategy = CreateRecordingStrategy(_recordParams, _channel, _loggerImp, NeedUseBuffer, isWriteConstantly);
                    _recordingStrategy.IsWriteEvent = isWriteEvent;
                    _recordingStrategy.StartAsync();
                }
                else
                {
                    // An existing strategy gets both flags updated before StartFlush, so the flush
                    // from the event's start time uses the new modes.
                    _recordingStrategy.IsWriteConstantly = isWriteConstantly;
                    _recordingStrategy.IsWriteEvent = isWriteEvent;
                    _recordingStrategy.StartFlush(archiveEvent.StartTime, true);
                }

                _loggerImp.Debug(Resource.RecordingChannelThread_EventStart, archiveEvent.Guid, _recordingEventManager.Count());
            }
        }

        /// <summary>
        /// The new channel is stored before the lock is taken. MaxBufferSize and NeedUseBuffer
        /// below then read the new channel's pre-record settings.
        /// </summary>
        private void StartWithBufferInternal(MarshalChannel mChannel)
        {
            // изменяем используемый канал
            _channel = mChannel;

            // запуск предзаписи.
            lock (_lockStrategy)
            if (IsUseBuffer)
            {
                // The strategy is already buffering, so only the buffer size from the new settings
                // is applied.
                _recordingStrategy.EnableBuffer(MaxBufferSize);
            }
            else
            {
                lock (_lockStrategy)
                {
                    _loggerImp.Debug(Resource.RecordingChannelThread_StartPreRecording, MaxBufferSize);

                    // A strategy created only for pre-recording gets no IsWriteEvent value here. A
                    // later StartInternal sets it.
                    if (_recordingStrategy == null)
                    {
                        // A strategy created only for pre-recording is built with the buffer flag
                        // from the channel settings and constant writing from the queued events.
                        _recordingStrategy = CreateRecordingStrategy(_recordParams, _channel, _loggerImp, NeedUseBuffer, IsWriteConstantly());
                        _recordingStrategy.StartAsync();
                    }
                    else
                    {
                        _recordingStrategy.EnableBuffer(MaxBufferSize);
                    }
                }
            }

            
        }

        /// <summary>
        /// The flag is cleared on the channel's settings object before anything else, so
        /// NeedUseBuffer returns false from here on. The method returns early when the strategy is
        /// not buffering.
        /// </summary>
        private void StopWithBufferInternal()
        {
            // be carefully! возможен Lock, страхуемся
            _channel.PreRecordSettings.IsEnabled = false;

            // остановка предзаписи.
            if (!IsUseBuffer)
                return;
            lock (_lockStrategy)
            {
                // если buffer не используется, то эта операция бессмысленна. 
                if (_recordingStrategy != null)
                {
                    // Buffering stops first. The strategy is disposed only when no queued event
                    // still needs it, so ongoing event recording continues.
                    _recordingStrategy.DisableBuffer();

                    if (CanStopStrategy())
                    {
                        DisposeRecordingStrategy();
                    }
                }
            }
        }

        /// <summary>
        ///     Начало записи всех сущестующих событий.
        /// </summary>
        /// <param name="mChannel">Канал, на котором происходит событие.</param>
        /// <param name="eventType">
        ///     Тип события. null - если перезапуск не связан с событиями(страт-стоп-запись видеопрокола,
        ///     передачи всего видеопотока)
        /// </param>
        /// <param name="mFolder">Параметры папки.</param>
        private void RestartInternal(MarshalChannel mChannel, MarshalRecordEventType? eventType, MarshalRecordFolder mFolder)
        {
            // The whole restart runs under the lock, and the nested StartInternal calls re-enter
            // it on the same thread.
            lock (_lockStrategy)
            {
                // изменяем используемый канал
                _channel = mChannel;

                // A null mFolder keeps the current folder. A folder with a different path replaces
                // it and drops the strategy, so the replay below builds a new one that writes into
                // the new folder.
                if (mFolder != null && !_recordParams.Folder.Path.Equals(mFolder.Path))
                {
                    _recordParams.SetFolder(mFolder);
                    DisposeRecordingStrategy();
                }

                // пробегаемся по всем текущим событиям и перезапускаем
                var archiveEvents = _recordingEventManager.GetAll();
                // An existing strategy restarts on the new channel. Otherwise each queued event is
                // replayed with isRestart set, which skips the duplicate check, and the first
                // replay creates the strategy.
                if (_recordingStrategy != null)
                {
                    _recordingStrategy.RestartAsync(mChannel);
                }
                else
                {
                    foreach (var archiveEvent in archiveEvents)
                    {
                        StartInternal(archiveEvent, true);
                    }
                }


                // A new event of the given type starts only when the channel's record mode is not
                // Stop and no event in the snapshot has that type.
                if (eventType != null && mChannel.RecordSettings.RecordMode != RecordMode.Stop && archiveEvents.All(e => e.EventType != eventType.Value))
                {
                    StartInternal(eventType.Value);
                }


                // Finally the strategy's buffer is aligned with the new channel's pre-record
                // setting.
                if (_recordingStrategy != null)
                {
                    if (NeedUseBuffer)
                    {
                        _recordingStrategy.EnableBuffer(MaxBufferSize);
                    }
                    else
                    {
                        _recordingStrategy.DisableBuffer();
                    }
                }
            }
        }

        /// <summary>
        ///     Конец записи.
        /// </summary>
        /// <param name="archiveEvent">Архивное событие.</param>
        /// <returns>Остановлена ли запись.</returns>
        private bool StopInternal(MarshalArchiveEvent archiveEvent)
        {
            lock (_lockStrategy)
            {
                try
                {
                    // Исправление ошибки.
                    // При подтверждении тревоги через интерфейс
                    // БД не сохраняет событие, а прокладывает новое.
                    // Нужно остановить запись и события и старого и нового.
                    if (archiveEvent.EventType == MarshalRecordEventType.Ordinary)
                    {
                        // When an Ordinary stop arrives and an Ordinary event is queued for this
                        // channel, the first queued Ordinary event replaces the passed one, so the
                        // queued instance is the one that gets stopped.
                        if (_recordingEventManager.HasAny(archiveEvent.ChannelGuid, MarshalRecordEventType.Ordinary))
                        {
                            var newArchangeEvent = _recordingEventManager.GetByType(MarshalRecordEventType.Ordinary).FirstOrDefault();
                            if (newArchangeEvent != null)
                            {
                                archiveEvent = newArchangeEvent;
                            }
                        }
                    }


                    _loggerImp.Debug(Resource.RecordingChannelThread_StopEvent, archiveEvent.Guid,
                        _recordingEventManager.Count());
                    // Выполняется ли предзапись для данного события
                    if (IsUsePreRecord(archiveEvent))
                    {
                        // Предзапись, и дата начала должна иметь данные события
                        var newArchiveEvent = _recordingEventManager.Get(archiveEvent.Guid);
                        if (newArchiveEvent != null)
                        {
                            archiveEvent.StartTime = newArchiveEvent.StartTime;
                        }
                    }
                    // The event is removed before any count is taken, so CanStopStrategy sees only
                    // the events that remain.
                    _recordingEventManager.RemoveFromQueueSetStop(archiveEvent);

                    // Without a strategy, the result only reports whether the remaining events no
                    // longer need one.
                    if (_recordingStrategy == null)
                    {
                        return CanStopStrategy();
                    }

                    // Просигналим стратегии, что в ней изменились события(записывать или нет конкретные виды потока)
                    _recordingStrategy.IsWriteConstantly = IsWriteConstantly();
                    _recordingStrategy.IsWriteEvent = IsWriteEvent();

                    // Captured only for the log message below.
                    var count = _recordingEventManager.Count();
                    if (CanStopStrategy())
                    {
                        _loggerImp.Debug(Resource.RecordingChannelThread_StopRecording);
                        // используется предзапись, то флуш
                        if (NeedUseBuffer)
                        {
                            _recordingStrategy.StopFlush();
                            return false;
                        }
                        // остановка записи
                        DisposeRecordingStrategy();
                        return true;
                    }
                    _loggerImp.Debug(Resource.RecordingChannelThread_StopEventStop, count);
                    return false;
                }
                catch (Exception)
                {
                    // The error is logged with the event's identity and then rethrown, so the lock
                    // is released and the caller still sees the failure.
                    _loggerImp.Error(Resource.RecordingChannelThread_ErrorStoppingEvent, archiveEvent.Guid, archiveEvent.EventType,
                        archiveEvent.ChannelGuid);

                    throw;
                }
            }
        }

        /// <summary>
        ///     Остановка конкретного события
        /// </summary>
        /// <param name="eventType">Тип события.</param>
        /// <param name="date">Дата и время остановки записи события.</param>
        /// <returns>Остановлена ли запись.</returns>
        private bool StopInternal(MarshalRecordEventType eventType, DateTime? date = default(DateTime?))
        {
            // Each queued event of the type gets the stop time, if one is given, and then goes
            // through the event overload. For example, with one Ordinary event and pre-recording
            // off, the queue empties and true is returned; with pre-recording on, false is
            // returned because the strategy stays alive flushing.
            lock (_lockStrategy)
            {
                _loggerImp.Debug(Resource.RecordingChannelThread_StoppingStopInternalEvent);
                try
                {
                    _loggerImp.Debug(Resource.RecordingChannelThread_StoppingEventForEventTypeStart, eventType);

                    var archiveEvents = _recordingEventManager.GetByType(eventType);
                    foreach (var archiveEvent in archiveEvents)
                    {
                        if (date != null)
                        {
                            archiveEvent.StopTime = date;
                        }

                        StopInternal(archiveEvent);
                    }


                    _loggerImp.Debug(Resource.RecordingChannelThread_StoppingEventForEventTypeCompleted, eventType);

                    return CanStopStrategy() && !NeedUseBuffer;
                }
                catch (Exception e)
                {
                    _loggerImp.Error(Resource.RecordingChannelThread_ErrorStoppingEventEventType, eventType);
                    _loggerImp.Error(Resource.RecordingChannelThread_ErrorStoppingMessageEvent, e.Message);
                    throw;
                }
            }
        }

        /// <summary>
        ///     Создание класса записи потока.
        /// </summary>
        /// <param name="recordThreadParams">Основные параметры для записи.</param>
        /// <param name="mChannel">Параметры канала.</param>
        /// <param name="loggerImp">Логгер.</param>
        /// <param name="isUseBuffer">Использовать ли предзапись.</param>
        /// <param name="needConstantRecord">Необходимо постоянно писать в файл.</param>
        /// <returns>Стратегия записи.</returns>
        private IRecordingPackageStrategy CreateRecordingStrategy(
                                                                    RecordThreadParams recordThreadParams,
                                                                    MarshalChannel mChannel,
                                                                    IRecordingLoggerImp loggerImp,
                                                                    bool isUseBuffer, 
                                                                    bool needConstantRecord
                                                                 )
        {
            // A fresh source is made for every strategy and shared through its parameters. IsError
            // and CancelToken read whichever source was made last.
            _tokenSource = new CancellationTokenSource();

            var context = new RecordingPackageStrategyContext();
            var recordingPackageStrategyParams = new RecordingPackageStrategyParams(
                                                                                      recordThreadParams.Folder,
                                                                                      mChannel,
                                                                                      loggerImp,
                                                                                      recordThreadParams.ArchiveCleanerManager,
                                                                                      recordThreadParams.QueueEventsManager,
                                                                                      isUseBuffer,
                                                                                      needConstantRecord,
                                                                                      _tokenSource,
                                                                                      recordThreadParams.StreamingProxyPort,
                                                                                      recordThreadParams.UseTcpBackendRtspStreaming,
                                                                                      recordThreadParams.UseTcpForRecording
                                                                                   );
            // The context picks the concrete strategy from the parameters; the second argument is
            // passed as null.
            var strategy = context.GetStrategy(recordingPackageStrategyParams, null);
            // Both handlers are removed in DisposeRecordingStrategy.
            strategy.OnRecordStartedChanged += OnRecordStartedChanged;
            strategy.OnRecordThreadParamsChanged += OnRecordThreadParamsChanged;
            return strategy;
        }

        /// <summary> Удаление стратегии. </summary>
        private void DisposeRecordingStrategy()
        {
            // The token is cancelled before Dispose. The handlers are removed only after Dispose,
            // so notifications raised while disposing still reach the event manager.
            CancelToken();
            if (_recordingStrategy != null)
            {
                _recordingStrategy.Dispose();
                _recordingStrategy.OnRecordStartedChanged -= OnRecordStartedChanged;
                _recordingStrategy.OnRecordThreadParamsChanged -= OnRecordThreadParamsChanged;
                _recordingStrategy = null;
            }
        }

        /// <summary> Отмена токена. </summary>
        private void CancelToken()
        {
            // Any exception is swallowed, for example an ObjectDisposedException from a source
            // that was already disposed.
            try
            {
                if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
                {
                    _tokenSource.Cancel();
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Returns IsUseBuffer for every event; the argument is not read.
        /// </summary>
        private bool IsUsePreRecord(MarshalArchiveEvent archiveEvent)
        {
            // на данный момент разницы в проверке режима предзаписи для канала нет. Метод оставлен по историческим причинам.
            // (добавление неоптимальных, с точки зрения производительности методов во время разработки)
            return IsUseBuffer;
        }

        /// <summary>
        /// Constant writing is needed while any Ordinary, ManualRecord or ExternalClient event is
        /// queued for the current channel.
        /// </summary>
        private bool IsWriteConstantly()
        {
            return _recordingEventManager.HasAny(_channel.Guid, MarshalRecordEventType.Ordinary) ||
                   _recordingEventManager.HasAny(_channel.Guid, MarshalRecordEventType.ManualRecord) ||
                   _recordingEventManager.HasAny(_channel.Guid, MarshalRecordEventType.ExternalClient);
        }

        /// <summary>
        /// Event writing is needed while any Alarm or MoveDetection event is queued for the current
        /// channel.
        /// </summary>
        private bool IsWriteEvent()
        {
            return _recordingEventManager.HasAny(_channel.Guid, MarshalRecordEventType.Alarm) ||
                _recordingEventManager.HasAny(_channel.Guid, MarshalRecordEventType.MoveDetection);
        }

        /// <summary>
        /// An empty queue allows a stop, and so does a queue holding only an Another event. For
        /// example, Another plus Alarm gives a count of 2, so the strategy stays.
        /// </summary>
        private bool CanStopStrategy()
        {
            var count = _recordingEventManager.Count();
            return count == 0 || (count == 1 && _recordingEventManager.HasAny(_channel.Guid, MarshalRecordEventType.Another));
        }

        /// <summary>
        /// The event manager is disposed before the strategy, and the token source after it has
        /// been cancelled. The logger goes last, after its final message.
        /// </summary>
        protected override void DisposeObject()
        {
            if (_isDisposed)
                return;

            _isDisposed = true;

            if (_loggerImp != null)
            {
                _loggerImp.Debug("RecordingChannelThread Dispose. Start.");
            }

            if (_recordingEventManager != null)
            {
                _recordingEventManager.Dispose();
            }

            DisposeRecordingStrategy();

            if (_tokenSource != null)
            {
                _tokenSource.Dispose();
            }

            if (_loggerImp != null)
            {
                _loggerImp.Debug("RecordingChannelThread Dispose. End.");
                _loggerImp.Dispose();
            }
        }

        #endregion - Impl -



        #region - Events handling -

        /// <summary>
        ///     Начата(закончена) ли запись события.
        /// </summary>
        private void OnRecordStartedChanged(object sender, RecordStartedEventArgs e)
        {
            // The strategy's start or stop notice is passed on with its parameters. The parameters
            // may be null when IsStarted is false.
            _recordingEventManager.AddOrStopFile(e.RecordingParams, e.IsStarted);
        }

        private void OnRecordThreadParamsChanged(object sender, RecordParamsChangedEventArgs e)
        {
            // The whole argument object is forwarded, so the event manager reads the changed
            // recording parameters from it.
            _recordingEventManager.UpdateFile(e);
        }

        #endregion - Events handling -
    }
}
