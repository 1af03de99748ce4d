/*
 * Drives recording for a single channel: it keeps one recording thread per started archive event
 * and one shared package strategy that does the actual writing. The first event started on an
 * empty list starts the strategy and writes RecordStarted to the system log. Removing the last
 * event stops and disposes the strategy and writes RecordStoped. Start and stop calls can run on
 * the caller's thread or in a background task, and the internal operations take _lockObject.
 * Strategy state changes reach subscribers through OnStateChanged, filtered by the recording flag.
 * Disposal stops and disposes the event threads, then the strategy, then the logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.ArchiveService.Recording.EventArgs;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.ArchiveService.Recording
{
  /// <summary>
  /// Поток записи для одного канала
  /// </summary>
  internal class RecordingChannelThread : RecordingObject, IRecordingChannelThread
  {
    /// <summary>
    /// Resolved once in the constructor from the system perimeter by ChannelGuid; its CoupledDevice
    /// is passed to every system log record.
    /// </summary>
    private readonly MarshalChannel _channel;
    private readonly IRecordingLoggerImp _loggerImp;
    private readonly ISystemLogImp _systemLog;
    /// <summary>
    /// One entry per started archive event. Start and stop paths change it under _lockObject, while
    /// Types and DisposeObject iterate a ToList snapshot.
    /// </summary>
    private readonly List<IRecordingEventThread> _eventThreads = new List<IRecordingEventThread>();
    private readonly RecordThreadParams _recordParams;
    private readonly IRecordingPackageStrategyThread _threadRecordingStrategy;

    /// <summary>
    /// Serializes start and stop. Monitor locks are reentrant, so StopSync() and the type-based
    /// StopInternal can call StopSync(event) while already holding this lock.
    /// </summary>
    private readonly object _lockObject = new object();

    private bool _isDisposed;

    /// <summary>
    /// A separate lock for disposal, so DisposeObject never waits on _lockObject.
    /// </summary>
    private readonly object _disposeLockObject = new object();

    /// <summary>
    /// The last IsRecording value seen by the state handler. It starts false, so the first change
    /// to recording is forwarded.
    /// </summary>
    private bool _isPrevRecordingStatus;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="recordParams">параметры записи</param>
    public RecordingChannelThread(RecordThreadParams recordParams)
    {
      ExceptionHelper.ThrowIfArgumentIsNull(recordParams, "recordParams is null");
      ExceptionHelper.ThrowIfArgumentIsNull(recordParams.SystemPerimeter, "SystemPerimeter is null");
      ExceptionHelper.ThrowIfArgumentIsNull(recordParams.ArchiveSettingsImp, "archiveSettingsImp is null");
      ExceptionHelper.ThrowIfArgumentIsNull(recordParams.SystemLogImp, "systemLogImp is null");
      ExceptionHelper.ThrowIfArgumentIsNull(recordParams.CleanerQueueManager, "СleanerQueueManager is null");
      ExceptionHelper.ThrowIfArgumentIsNull(recordParams.QueueEventsManagment, "QueueEventsManagment is null");
      ExceptionHelper.ThrowIfArgumentIsNull(recordParams.ChannelGuid, "ChannelGuid is 0");
      // Each instance gets a fresh Id, independent of the channel Guid.
      Id = Guid.NewGuid();
      _recordParams = recordParams;

      _systemLog = recordParams.SystemLogImp;
      _channel = _recordParams.SystemPerimeter.GetChannel(_recordParams.ChannelGuid);

      _loggerImp = RecordingLoggerProvider.Create(_channel);

      // The handler is subscribed before any Start call, so the strategy's first state change is
      // not missed.
      _threadRecordingStrategy = new RecordingPackageStrategyThread(recordParams, _loggerImp);
      _threadRecordingStrategy.OnRecordThreadStateChanged += RecordingStrategy_OnRecordThreadStateChanged;
    }

    /// <summary>
    /// Сменилось состояние записи
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RecordingStrategy_OnRecordThreadStateChanged(object sender, Recording.RecordingStrategy.EventArgs.RecordThreadStateChangedEventArgs e)
    {
      // Example: if IsRecording goes from false to true, the change is forwarded. Further
      // notifications while it stays true are dropped. Aborted is always forwarded, even with no
      // change in the flag.
      if (_isPrevRecordingStatus != _threadRecordingStrategy.IsRecording
        ||
        e.NewState == RecordingStrategyState.Aborted)
      {
        // Updated before raising, so code run by a subscriber already sees the new value.
        _isPrevRecordingStatus = _threadRecordingStrategy.IsRecording;
        RaiseOnStateChanged(e.NewState);
      }
    }

    #region Implementation of IRecordingChannelThread

    /// <summary>
    /// Id
    /// </summary>
    public Guid Id { get; private set; }

    /// <summary>
    /// Есть ли события записи
    /// </summary>
    public bool IsRecording
    {
      get
      {
        return _threadRecordingStrategy.IsRecording;
      }
    }

    /// <summary>
    /// Ошибка при записи
    /// </summary>
    public bool IsError
    {
      get
      {
        return _threadRecordingStrategy.IsError;
      }
    }

    /// <summary>
    /// Канал для записи
    /// </summary>
    public MarshalChannel Channel
    {
      get
      {
        return _channel;
      }
    }

    /// <summary>
    /// Путь к записываемый видеооблакам, для тестов
    /// </summary>
    public string Path
    {
      get
      {
        if (_threadRecordingStrategy == null)
        {
          return String.Empty;
        }
        return _threadRecordingStrategy.Path;
      }
    }

    /// <summary>
    /// Типы начатых событий записи для данного видеоканала
    /// </summary>
    public List<MarshalRecordEventType> Types
    {
      get
      {
        // Distinct event types in first-seen order; for events of types A, A, B the result is [A,
        // B].
        var types = new List<MarshalRecordEventType>();
        var list = _eventThreads.ToList();
        foreach (var eventThread in list)
        {
          if (!types.Contains(eventThread.ArchiveEvent.EventType))
          {
            types.Add(eventThread.ArchiveEvent.EventType);
          }
        }

        return types;
      }
    }

    /// <summary>
    /// Начать событие записи
    /// </summary>
    /// <param name="archiveEvent">событие записи</param>
    public void StartSync(MarshalArchiveEvent archiveEvent)
    {
      StartInternal(archiveEvent);
    }

    /// <summary>
    /// Начать событие записи
    /// </summary>
    /// <param name="archiveEvent">событие записи</param>
    public void StartAsync(MarshalArchiveEvent archiveEvent)
    {
      // Returns without waiting for StartInternal, so the order of concurrent async starts and
      // stops is set only by who takes _lockObject first.
      var threadedTask = new ThreadedTask(delegate { StartInternal(archiveEvent); }, null, string.Format("async start event Guid: {0}, ChannelGuid: {1}.", archiveEvent.Guid, archiveEvent.ChannelGuid));
      threadedTask.Start();
    }

    public void RestartAsync()
    {
      // Only forwards to the strategy's RestartAsync; it neither takes _lockObject nor touches the
      // event list.
      var threadedTask = new ThreadedTaskPool(delegate { _threadRecordingStrategy.RestartAsync(); }, null, string.Format("async start restartAsync ChannelGuid: {0}.", _channel.Guid));
      threadedTask.Start();
    }

    /// <summary>
    /// Остановить событие записи
    /// </summary>
    /// <param name="archiveEvent">событие записи</param>
    public void StopSync(MarshalArchiveEvent archiveEvent)
    {
      StopInternal(archiveEvent);
    }

    /// <summary>
    /// Остановить событие записи
    /// </summary>
    /// <param name="archiveEvent">событие записи</param>
    public void StopAsync(MarshalArchiveEvent archiveEvent)
    {
      var threadedTask = new ThreadedTaskPool(delegate { StopInternal(archiveEvent); }, null, string.Format("async stop event Guid: {0}", archiveEvent.Guid));
      threadedTask.Start();
    }

    /// <summary>
    /// Остановить событие записи
    /// </summary>
    /// <param name="eventType">тип события</param>
    /// <param name="date">время завершения</param>
    public void StopSync(MarshalRecordEventType eventType, DateTime? date = null)
    {
      StopInternal(eventType, date);
    }

    /// <summary>
    /// Остановить событие записи
    /// </summary>
    /// <param name="eventType">тип события</param>
    /// <param name="date">время завершения</param>
    public void StopAsync(MarshalRecordEventType eventType, DateTime? date = null)
    {
      var threadedTask = new ThreadedTaskPool(delegate { StopInternal(eventType, date); }, null, string.Format("async stop eventType: {0}, date: {1}.", eventType, date));

      threadedTask.Start();
    }

    /// <summary>
    /// Остановить запись
    /// </summary>
    public void StopSync()
    {
      // Holding the lock for the whole loop keeps new events from being added between the snapshot
      // and the stops. When the last event is removed, the strategy is stopped and disposed.
      lock (_lockObject)
      {
        var eventThreads = _eventThreads.ToList();
        foreach (var eventThread in eventThreads)
        {
          StopSync(eventThread.ArchiveEvent);
        }
      }
    }

    /// <summary>
    /// Остановить запись
    /// </summary>
    public Task StopAsync()
    {
      // Runs the full stop on a task, so callers can wait for every event to be stopped.
      return Task.Factory.StartNew(StopSync);
    }

    #endregion

    #region Implementation of IRecordingChannelThread

    /// <summary>
    /// Есть ли событие записи для событий с заданными Guid'ами
    /// </summary>
    /// <param name="archiveEvent">событие записи</param>
    /// <returns></returns>
    public bool IsRecordingEvent(MarshalArchiveEvent archiveEvent)
    {
      // Если нет события, то и записи нет
      if (archiveEvent == null)
      {
        return false;
      }
      // Если есть событие записи с заданными Guid'ами
      lock (_lockObject)
      {
        // Matches by channel Guid and event type, not by event Guid. A second event of the same
        // type on the same channel therefore counts as already recording.
        if (_eventThreads.Any(ethr => (ethr.ArchiveEvent.ChannelGuid == archiveEvent.ChannelGuid)
                                       && (ethr.ArchiveEvent.EventType == archiveEvent.EventType)))
        {
          return true;
        }
      }

      return false;
    }

    #endregion

    #region Internals

    /// <summary>
    /// Смена состояния
    /// </summary>
    public event EventHandler<RecordThreadStateEventArgs> OnStateChanged;

    /// <summary>
    /// Старт записи
    /// </summary>
    /// <param name="archiveEvent">событие записи</param>
    private void StartInternal(MarshalArchiveEvent archiveEvent)
    {
      lock (_lockObject)
      {
        // The count is logged before the new event is added, so a first start logs 0 here and 1 in
        // the closing message.
        _loggerImp.Debug("Старт события c guid: {0}. Старт. Всего событий для канала: {1}", archiveEvent.Guid,_eventThreads.Count);
        // Если это самый первый старт события
        if (_eventThreads.Count == 0)
        {
          // The event is attached before the strategy starts, so the strategy already holds the
          // event when recording begins.
          StartEventInternal(archiveEvent);
          // - стартуем поток записи
          _threadRecordingStrategy.Start();

          // Сохраняем запись в системный журнал
          _systemLog.AddLogRecord(DateTime.Now, SystemLogEventTypes.RecordStarted, ContextDataHelper.GetClientLogin(), null, _channel.CoupledDevice, _channel);
        }
        else
        {
          StartEventInternal(archiveEvent);
        }
        _loggerImp.Debug("Старт события c guid: {0}. Стоп. Всего событий для канала: {1}", archiveEvent.Guid, _eventThreads.Count);
      }
    }

    /// <summary>
    /// Остановить событие записи
    /// </summary>
    /// <param name="archiveEvent">событие записи</param>
    private void StopInternal(MarshalArchiveEvent archiveEvent)
    {
      lock (_lockObject)
      {
        // Получим соответствующий событию поток записи
        // 1 - найдем по Guid
        // 2 - если не нашли, ищем по RecordGuid

        try
        {
          _loggerImp.Debug("Остановка события c guid: {0}. Старт. Всего событий для канала: {1}", archiveEvent.Guid, _eventThreads.Count);

          // Looks up by event Guid first and falls back to RecordGuid, so a stop request carrying
          // only the matching RecordGuid still finds its thread.
          var eventThread = _eventThreads.FirstOrDefault(et => et.ArchiveEvent.Guid == archiveEvent.Guid);
          if (eventThread == null)
          {
            eventThread = _eventThreads.FirstOrDefault(et => et.ArchiveEvent.RecordGuid == archiveEvent.RecordGuid);
          }

          // With no match, nothing is removed. The zero-count branch below still runs if the list
          // is already empty.
          if (eventThread != null)
          {
            // The event thread is stopped before it leaves the list and is detached from the
            // strategy.
            eventThread.Stop();
            _loggerImp.Debug("Удалили из списка по Guid события.");

            _eventThreads.Remove(eventThread);
            _threadRecordingStrategy.DetachEvent(eventThread.ArchiveEvent);
          }
          // Если событий записи больше не осталось
          if (_eventThreads.Count == 0)
          {
            // - останавливаем поток записи
            _loggerImp.Debug("Остановка записи.");
            // Runs only when the list becomes, or already is, empty. The strategy is stopped and
            // then disposed, and RecordStoped is logged.
            _threadRecordingStrategy.Stop();
            _threadRecordingStrategy.Dispose();

            // Сохраняем запись в системный журнал
            _recordParams.SystemLogImp.AddLogRecord(DateTime.Now, SystemLogEventTypes.RecordStoped, ContextDataHelper.GetClientLogin(), null, _channel.CoupledDevice, _channel);
          }
          _loggerImp.Debug("Остановка события. Стоп. Всего событий для канала: {0}", _eventThreads.Count);
        }
        catch (Exception)
        {
          // Logs the event identifiers and rethrows, so StopSync callers get the exception. Async
          // callers run it inside a pooled task.
          _loggerImp.Error("Ошибка при остановке события Guid: {0}, EventType: {1}, ChannelGuid: {2}", archiveEvent.Guid, archiveEvent.EventType, archiveEvent.ChannelGuid);
          throw;
        }
      }
    }

    /// <summary>
    /// Остановить событие записи
    /// </summary>
    /// <param name="eventType">тип события</param>
    /// <param name="date">время остановки</param>
    private void  StopInternal(MarshalRecordEventType eventType, DateTime? date = null)
    {
      lock (_lockObject)
      {
        _loggerImp.Debug("Остановка события StopInternal");
        try
        {
          _loggerImp.Debug("Остановка события для типа события: {0}. Старт.", eventType);

          // Для событий с указанным типом события
          var archiveEvents = _eventThreads.Where(et => et.ArchiveEvent.EventType == eventType).Select(et => et.ArchiveEvent).ToList();
          // Для каждого события безусловно остановим событие записи
          // Что бы гарантировать то, что события записи заканчиваются
          foreach (var archiveEvent in archiveEvents)
          {
            // установим StopTime в пришедшее значение, если задано
            if (date.HasValue)
            {
              // Changes the event object itself: with a date, every event of this type gets the
              // same StopTime; with null, each keeps its own.
              archiveEvent.StopTime = date;
            }
            // Re-enters _lockObject, which this thread already holds, and may stop the strategy if
            // this was the last event.
            StopSync(archiveEvent);
          }

          _loggerImp.Debug("Остановка события для типа события: {0}. Завершено.", eventType);
        }
        catch (Exception exx)
        {
          // Logs the type and the exception message, then rethrows the original exception.
          _loggerImp.Error("Ошибка при остановке события EventType: {0}", eventType);
          _loggerImp.Error("Ошибка при остановке события Message: {0}", exx.Message);
          throw;
        }
      }
    }

    /// <summary>
    /// Начать событие записи
    /// </summary>
    /// <param name="archiveEvent">событие записи</param>
    private void StartEventInternal(MarshalArchiveEvent archiveEvent)
    {
      _loggerImp.Debug("Старт события в потоке записи. Старт. Всего событий для этого канала: {0}", _eventThreads.Count);
      // Each event thread shares the channel logger and the queue manager from the record
      // parameters. It is started asynchronously before being added to the list.
      var eventThread = new RecordingEventThread(archiveEvent, _recordParams.QueueEventsManagment, _loggerImp);
      eventThread.StartAsync();
      _eventThreads.Add(eventThread);
      _threadRecordingStrategy.AttachEvent(eventThread.ArchiveEvent);
    }

    /// <summary>
    /// Вызвать событие смены состояния
    /// </summary>
    /// <param name="newState">состояние</param>
    private void RaiseOnStateChanged(RecordingStrategyState newState)
    {
      // Copying the delegate to a local keeps a concurrent unsubscribe from leaving a null between
      // the check and the call.
      var handler = OnStateChanged;
      if (handler != null)
      {
        handler(this, new RecordThreadStateEventArgs(this, newState, _channel));
      }
    }

    #endregion

    protected override void DisposeObject()
    {
      // _isDisposed makes every call after the first a no-op.
      lock (_disposeLockObject)
      {
        if (_isDisposed)
        {
          return;
        }
        _isDisposed = true;

        if (_loggerImp != null)
        {
          _loggerImp.Debug("RecordingChannelThread Dispose. Старт.");
        }
        // - остановим записи
        var eventThreads = _eventThreads.ToList();

        foreach (var eventThread in eventThreads)
        {
          // Each event thread is stopped and then disposed before the list is cleared.
          eventThread.Stop();
          eventThread.Dispose();
        }

        _eventThreads.Clear();

        if (_threadRecordingStrategy != null)
        {
          // The strategy is stopped and disposed after all event threads are finished.
          _threadRecordingStrategy.Stop();
          _threadRecordingStrategy.Dispose();
        }

        if (_loggerImp != null)
        {
          _loggerImp.Debug("RecordingChannelThread Dispose. End.");
          // The logger is disposed last because the steps above still write through it.
          _loggerImp.Dispose();
        }
      }
    }
  }
}
