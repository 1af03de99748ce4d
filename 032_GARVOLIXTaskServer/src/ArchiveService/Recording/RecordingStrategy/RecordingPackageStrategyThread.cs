namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    using System;
    using System.Threading;

    using Ninject;

    using GARVOLIX.MarshalObjects.Marshal.Archive;
    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.MarshalObjects.Utils;
    using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
    using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
    using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
    using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs;
    using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
    using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
    using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
    using GARVOLIX.Utils.Helpers;

    /// <summary>
    /// Определяет поток для записи в архив пакетами.
    /// </summary>
    internal class RecordingPackageStrategyThread : RecordingObject, IRecordingPackageStrategyThread
    {
        #region Переменные и константы
        private bool _isDisposed;

        private readonly ISystemPerimeter _systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
        private readonly IArchiveSettingsImp _archiveSettingsImp;
        private readonly MarshalChannel _channel;
        private readonly IRecordingLoggerImp _loggerImp;
        private readonly ISystemLogImp _systemLogImp;
        private ThreadedTask _threadRecordingStrategy;
        private CancellationTokenSource _cancellationTokenSource;
        private IRecordingPackageStrategy _currentRecordingStrategy;
        private readonly IArchiveCleanerQueueManager _cleanerQueueManager;
        private readonly IRecordingQueueEventsManagment _queueEventsManagment;

        /// <summary>
        /// If a lock is not obtained within 500 ms, Start, Stop and RestartAsync only log and
        /// return. The caller is not told that nothing was done.
        /// </summary>
        private const int _lockMilliseconds = 500;
        private readonly object _lockObjectStart = new object();
        private readonly object _lockObjectStop = new object();
        protected readonly object _lockRestart = new object();
        private bool _isStarted;
        private bool _isError;
        #endregion

        /// <summary>
        /// Инициализирует экземпляр объекта <see cref="RecordingPackageStrategyThread"/> класса.
        /// </summary>
        /// <param name="recordParams">Параметры записи потока.</param>
        /// <param name="loggerImp">Интерфейс логов открыва.</param>
        public RecordingPackageStrategyThread(RecordThreadParams recordParams, IRecordingLoggerImp loggerImp)
        {
            // All arguments are checked before any field is set, so a failed check leaves no
            // partly built object.
            ExceptionHelper.ThrowIfArgumentIsNull(recordParams, "recordParams is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordParams.SystemPerimeter, "SystemPerimeter is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordParams.ArchiveSettingsImp, "archiveSettingsImp is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordParams.SystemLogImp, "systemLogImp is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordParams.CleanerQueueManager, "СleanerQueueManager is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordParams.QueueEventsManagment, "QueueEventsManagment is null");
            ExceptionHelper.ThrowIfArgumentIsNull(recordParams.ChannelGuid, "ChannelGuid is 0");
            ExceptionHelper.ThrowIfArgumentIsNull(loggerImp, "loggerImp is null");

            Id = Guid.NewGuid();
            _archiveSettingsImp = recordParams.ArchiveSettingsImp;
            _systemLogImp = recordParams.SystemLogImp;
            _channel = recordParams.SystemPerimeter.GetChannel(recordParams.ChannelGuid);
            _loggerImp = loggerImp;
            _cleanerQueueManager = recordParams.CleanerQueueManager;
            _queueEventsManagment = recordParams.QueueEventsManagment;

            // The strategy shares this object's token source, and Start builds a new pair after
            // Stop. Cancelling the source in Stop or DisposeObject signals the strategy too.
            BuildRecordingStrategy();
        }

        /// <summary>
        /// Возвращает Id потока.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Возвращает состояние того, что поток находится в процессе записи.
        /// </summary>
        public bool IsRecording
        {
            // A recording strategy does not count while this object is in error. IsError below is
            // true if either side reports an error.
            get { return _currentRecordingStrategy != null && _currentRecordingStrategy.IsRecording && !_isError; }
        }

        /// <summary>
        /// Возвращает состояние того, что поток находится в ошибке.
        /// </summary>
        public bool IsError
        {
            get { return (_currentRecordingStrategy != null && _currentRecordingStrategy.IsError) || _isError; }
        }

        /// <summary>
        /// Получение пути директории, куда поток пишет данные.
        /// </summary>
        public string Path
        {
            get
            {
                if (_currentRecordingStrategy == null)
                {
                    // After DisposeObject there is no strategy, and an empty path is returned.
                    return String.Empty;
                }

                return _currentRecordingStrategy.Path;
            }
        }

        #region Методы

        /// <summary>
        /// Запуск стратегии записи потока.
        /// </summary>
        public void Start()
        {
            if (Monitor.TryEnter(_lockObjectStart, _lockMilliseconds))
            {
                try
            {
                    if (_isStarted)
                    {
                        // Если запись уже идет, повторно не запускаем.
                            return;
                        }

                        _loggerImp.Debug("RecordingPackageStrategyThread Start");

                        // The flag is set before the thread exists so a second Start returns
                        // early. The catch below resets it, so a failed launch can be retried.
                        _isStarted = true;
                    if (_cancellationTokenSource == null && _currentRecordingStrategy != null)
                    {
                        // Stop disposed the previous strategy and its token source, so a new pair is built.
                        _currentRecordingStrategy.OnRecordThreadStateChanged -= RecordingStrategy_OnRecordThreadStateChanged;
                        BuildRecordingStrategy();
                    }
                    _threadRecordingStrategy = CreateThreadRecording(_currentRecordingStrategy);
                    _threadRecordingStrategy.Start();
                }
                catch (Exception)
                {
                    _isStarted = false;

                        throw;
                }
                finally
                {
                    Monitor.Exit(_lockObjectStart);
                }
    }
            else
            {
                _loggerImp.Debug("Start. Не удалось получить блокировку.");

            }
        }

        /// <summary>
        /// Остановка записи
        /// </summary>
        public void Stop()
        {
            // Stop uses the same lock as Start, so the two cannot run at the same time.
            if (Monitor.TryEnter(_lockObjectStart, _lockMilliseconds))
            {
                try
        {
            if (_isStarted && _cancellationTokenSource != null)
            {
                _isStarted = false;

                            _loggerImp.Debug("RecordingPackageStrategyThread Stop");

                            IRecordingPackageStrategy currentRecordingStrategyLocal = _currentRecordingStrategy;

                if (currentRecordingStrategyLocal != null)
                {
                    // The strategy is stopped and disposed before its token is cancelled.
                    currentRecordingStrategyLocal.Stop();
                    currentRecordingStrategyLocal.Dispose();
                }

                if (_cancellationTokenSource != null)
                {
                    _cancellationTokenSource.Cancel();
                    _cancellationTokenSource.Dispose();
                                _cancellationTokenSource = null;
                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(_lockObjectStart);
                    }
                }
                else
                {
                    _loggerImp.Debug("Stop. Не удалось получить блокировку.");

                }
            }

        /// <summary>
        /// Перезапуск стратегии записи.
        /// </summary>
        public void RestartAsync()
        {
            if (Monitor.TryEnter(_lockRestart, _lockMilliseconds))
            {
                try
            {
                if (_isStarted)
                {
                        _loggerImp.Debug("RestartAsync. Поток уже запущен");

                        // While started, a restart is handed to the strategy and the worker thread
                        // is not recreated.
                        _currentRecordingStrategy.RestartAsync();
                }
                else
                {
                        _loggerImp.Debug("RestartAsync. Поток не запущен. Запускаем.");

                        // Start is called while this lock is held, so the lock order here is
                        // restart, then start.
                        Start();
                    }
                }
                finally
                {
                    Monitor.Exit(_lockRestart);
                }
            }
            else
            {
        _loggerImp.Debug("RestartAsync. Не удалось получить блокировку.");
}
        }

        /// <summary>
        /// Добавление обработчика событий магаации.
        /// </summary>
        /// <param name="archiveEvent">Событие магации.</param>
        public void AttachEvent(MarshalArchiveEvent archiveEvent)
        {
            // The strategy is null after DisposeObject, so this call must not follow disposal. The
            // same holds for DetachEvent.
            _currentRecordingStrategy.AttachEvent(archiveEvent);
        }

        /// <summary>
        /// Удаление обработчика событий магаации.
        /// </summary>
        /// <param name="archiveEvent">Событие магации.</param>
        public void DetachEvent(MarshalArchiveEvent archiveEvent)
        {
            _currentRecordingStrategy.DetachEvent(archiveEvent);
        }

        /// <summary>
        /// Событие - извещает об изменении состояния потока записи.
        /// </summary>
        public event EventHandler<RecordThreadStateChangedEventArgs> OnRecordThreadStateChanged;

        /// <summary>
        /// The strategy's sender is passed on unchanged, so subscribers see the strategy as the
        /// sender, not this object.
        /// </summary>
        private void RecordingStrategy_OnRecordThreadStateChanged(object sender, RecordThreadStateChangedEventArgs e)
        {
            if (OnRecordThreadStateChanged != null)
            {
                OnRecordThreadStateChanged(sender, e);
            }
        }

        /// <summary>
        /// A new token source and a strategy that shares it, reporting its state changes through
        /// this object.
        /// </summary>
        private void BuildRecordingStrategy()
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _currentRecordingStrategy = CreateRecordingStrategy(_cleanerQueueManager, _queueEventsManagment, _cancellationTokenSource);
            _currentRecordingStrategy.OnRecordThreadStateChanged += RecordingStrategy_OnRecordThreadStateChanged;
        }

        /// <summary>
        /// Создание стратегии записи.
        /// </summary>
        /// <param name="cleanerQueueManager">Упровление очередью цикла записи.</param>
        /// <param name="queueEventsManagment">Объект упрвление очередью магаций.</param>
        /// <param name="tokenSource">Токен отмены. </param>
        /// <returns>Объект интерфейса стратегии.</returns>
        private IRecordingPackageStrategy CreateRecordingStrategy(IArchiveCleanerQueueManager cleanerQueueManager, IRecordingQueueEventsManagment queueEventsManagment, CancellationTokenSource tokenSource)
        {
            var contextRecording = new RecordingPackageStrategyContext();
            var param = new RecordingPackageStrategyParams(
                _archiveSettingsImp,
                _channel,
                _systemLogImp,
                _loggerImp,
                cleanerQueueManager,
                queueEventsManagment,
                              tokenSource);

            return contextRecording.GetStrategy(param);
        }

        /// <summary>
        /// Создание потока для записи.
        /// </summary>
        /// <param name="recordStrategy">Стратегия записи.</param>
        /// <returns>Объект потока.</returns>
        private ThreadedTask CreateThreadRecording(IRecordingPackageStrategy recordStrategy)
        {
            // The thread name carries the channel Guid and its start time, to tell channels apart
            // in logs.
            return new ThreadedTask(
                @thread => WaitInitializationAndRunRecording(recordStrategy),
                null,
    String.Format("CreateThreadRecording Execute ChannelGuid {0}, Start: {1}", _channel.Guid, DateTime.Now),
                true);
}

        /// <summary>
        /// Ожидает инициализации, запускает запись. 
        /// </summary>
        /// <param name="recordStrategy">Стратегия записи в архив.</param>
        private void WaitInitializationAndRunRecording(IRecordingPackageStrategy recordStrategy)
        {
            try
            {
                // The error flag is cleared at the start of every run, so a new run does not
                // report the previous run's failure.
                this._isError = false;

                RunRecordingStrategy(recordStrategy);
            }
            catch (ThreadAbortException)
            {
                // An abort ends the run like a normal cancellation, and the whole object is
                // disposed from the worker thread.
                this._loggerImp.Debug("Поток прерван пользователем, максимальным размером пакета или расписанием.");
                // Использование в коде исключения ThreadAbortException не рекомендуется, поэтому его необходимо ловить при перехвате исключений, 
                // генерируемых .NET Framework. При обнаружении данного исключения сразу же выполняется возврат в предыдущую форму, если полное закрытие счтения невозможно.
                // http://msdn.microsoft.com/ru-ru/library/system.threading.threadabortexception.aspx
                // http://msdn.microsoft.com/ru-ru/library/ms172699(v=vs.80).aspx

                DisposeObject();
            }
            catch (OperationCanceledException ex)
            {
                this._loggerImp.Debug("Поток прерван пользователем, максимальным размером пакета или расписанием.");
                this._loggerImp.Debug("Ошибка в потоке {0}:", ex.Message);
                this._loggerImp.Debug("Stak Trace {0}:", ex.StackTrace);

                // A cancelled token that did not come from Stop ends the run, so the object
                // disposes itself here rather than reporting an error.
                if (_isStarted && recordStrategy == _currentRecordingStrategy)
                {
                    DisposeObject();
                }
            }
            catch (Exception ex)
            {
                // Any other failure leaves the object alive but marks it in error and clears the
                // started flag. A later Start or RestartAsync then launches a new worker thread
                // instead of delegating to the strategy.
                this._isError = true;
                this._isStarted = false;

                this._loggerImp.Debug("Ошибка в потоке {0}:", ex.Message);
                this._loggerImp.Debug("Stak Trace {0}:", ex.StackTrace);
            }
        }

        /// <summary>
        /// Производит запуск стратегии записи.
        /// </summary>
        /// <param name="recordingStrategy">Стратегия записи.</param>
        private void RunRecordingStrategy(IRecordingPackageStrategy recordingStrategy)
        {
            recordingStrategy.Start();
        }

        #endregion

        /// <summary>
        /// Уничтожение объекта.
        /// </summary>
        protected override void DisposeObject()
        {
            // DisposeObject can be reached from the worker thread on cancellation and again from
            // outside. The flag is checked and set under a lock, so only the first call goes on.
            lock (_lockObjectStop)
            {
                if (_isDisposed)
                {
                    return;
                }

                _isDisposed = true;
            }

            if (_loggerImp != null)
            {
                _loggerImp.Debug("!!!!!Уничтожение стратегии записи!!!!!");
            }

            if (_threadRecordingStrategy != null)
            {
                // The worker thread is stopped only if a run is still marked as started. It is
                // disposed in either case.
                if (_isStarted) _threadRecordingStrategy.Stop();
                _threadRecordingStrategy.Dispose();
                _threadRecordingStrategy = null;
            }

            if (_currentRecordingStrategy != null)
            {
                _currentRecordingStrategy.Stop();
                // The handler is removed before disposal so no further state changes are
                // forwarded.
                _currentRecordingStrategy.OnRecordThreadStateChanged -= RecordingStrategy_OnRecordThreadStateChanged;
                _currentRecordingStrategy.Dispose();
                _currentRecordingStrategy = null;
            }

            _isStarted = false;
            _isError = false;

            // Stop may already have cancelled and cleared the token source. In that case this step
            // does nothing.
            if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource.Cancel();
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
            }
        }
    }
}
