/*
 * Abstract base that opens and closes one authorized session with a video-server device, where the
 * session id has type T. StartAsync checks its arguments, then on a worker task pings the device
 * and calls the derived StartInternal, all under a 20-second timeout; the int startState flag
 * decides whether the worker's result or the timeout result wins. StopAsync runs the derived
 * StopInternal the same way, but only after a StartAsync call has set SessionKey, and it refuses
 * while StartUse/StopUse report active users. Dispose marks the object dead and fires a stop
 * without awaiting it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Results;
using NLog;

namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    /// <summary>
    /// Базовая авторизация сессии
    /// </summary>
    public abstract class BaseSessionAutorization<T> : IBaseSessionAutorization<T>, IDisposable
    {
        /// <summary>
        /// Таймаут выполения операция авторизации сессии
        /// </summary>
        public const Int32 TIMEOUT_AUTORIZATION_SESSION = 20;

        #region field

        /// <summary>
        /// Логгер
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Удалились или нет
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Кол-во обращений по этой сессии
        /// </summary>
        private Int32 _awaiterUses;

        /// <summary>
        /// номер сессии
        /// </summary>
        protected T _sessionId;

        /// <summary>
        /// Null until a start attempt records an outcome; true after a successful start, false
        /// after a start that threw or after Dispose. A ping failure or a default id leaves it
        /// unchanged, and StopAsync skips the device call only when it is false.
        /// </summary>
        protected Boolean? _isSuccess;

        /// <summary>
        /// Время запуска сессии
        /// </summary>
        protected DateTime _startSession;

        #endregion

        /// <summary>
        /// Можно ли очищать сессиию
        /// </summary>
        private Boolean IsCanStop
        {
            get
            {
                // StartUse and StopUse keep this counter; any positive count blocks StopAsync.
                return _awaiterUses == 0;
            }
        }

        /// <summary>
        /// Удалслась ли
        /// </summary>
        public Boolean IsDisposed
        {
            get { return _isDisposed; }
        }

        #region property IBaseSessionAutorization

        /// <summary>
        /// SessionKey
        /// </summary>
        public ISessionKey SessionKey { get; private set; }

        /// <summary>
        /// Получить номер сессии
        /// </summary>
        public T SessionId
        {
            get { return _sessionId; }
        }

        #endregion

        #region implementation IBaseSessionAutorization

        /// <summary>
        /// Запуск сессии
        /// </summary>
        /// <param name="vendorId">Идентифкатор производителя видеосервера</param>
        /// <param name="sessionKey">Ключ сессии</param>
        public Task<ISessionStartResult<T>> StartAsync(Int32 vendorId, ISessionKey sessionKey, CancellationToken token)
        {
            // A disposed object never touches the device again and returns an already-completed
            // failure result with zero elapsed time.
            if (_isDisposed)
            {
                var errorMessage = String.Format(PluginCoreResources.BaseSessionAutorization_SessionIsDisposed,
                    sessionKey.DeviceInfo);
                var executeResult = new TaskExecuteResult(TimeSpan.Zero, errorMessage);
                ISessionStartResult<T> stopResult = new SessionStartResult<T>(vendorId, sessionKey, default(T), executeResult);
                return stopResult.InTask();
            }

            // These checks run on the caller's thread before any task is created, so bad arguments
            // surface from StartAsync itself rather than inside the returned task.
            ExceptionHelper.ThrowIfArgumentIsNull(sessionKey, "sessionKey is null");
            ExceptionHelper.ThrowIfArgumentIsNull(sessionKey.DeviceInfo, "DeviceInfo is null");
            ExceptionHelper.ThrowIfArgumentIsNull(sessionKey.DeviceInfo.AutorizationInfo, "AutorizationInfo is null");

            // Stored before the worker starts, so StopAsync and Dispose can reach the key even if
            // the start later fails or times out.
            SessionKey = sessionKey;
            // Shared by the worker and the continuation: 0 means undecided, 1 means the worker
            // recorded a successful start first, and 2 means the timeout result was returned
            // first.
            var startState = 0;
            ISessionStartResult<T> startedResult = null;
            // SetTimeout is given 20 * 1000 = 20000 ms; the continuation below treats a fault
            // whose first inner exception is a TimeoutException as that timeout.
            return Task<ISessionStartResult<T>>.Factory.StartNew(
                () =>
                {
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    try
                    {
                        // пингуем устройство
                        var helper = new PingDeviceHelper();
                        var result = helper.Ping(sessionKey.DeviceInfo);
                        // An unreachable device ends the attempt before StartInternal is called,
                        // so no session exists to close.
                        if (!result.IsEnabled)
                        {
                            var errorMessage = String.Format(PluginCoreResources.SessionAutorization_NotPing, sessionKey.DeviceInfo);
                            var errorResult = new TaskExecuteResult(stopwatch.Elapsed, errorMessage);
                            return new SessionStartResult<T>(vendorId, sessionKey, errorResult);
                        }

                        var startSessionResult = StartInternal(vendorId, sessionKey, token);
                        // For a value-type T such as Int32 this null check always passes and an id
                        // of 0 (the default) means no session was opened; for a reference T a null
                        // id skips the default-id check.
                        if (startSessionResult.SessionId != null)
                        {
                            T sessionId = startSessionResult.SessionId;
                            if (sessionId.Equals(default(T)))
                            {
                                var errorMessage = String.Format(PluginCoreResources.SessionAutorization_NotStarted,
                                    sessionKey.DeviceInfo, sessionKey.DeviceInfo.AutorizationInfo.Login, "****");
                                // StartInternal's own error text, when present, is put in front of
                                // the generic message so the specific cause appears first.
                                if (!String.IsNullOrWhiteSpace(startSessionResult.ExecuteResult.Error))
                                {
                                    errorMessage = startSessionResult.ExecuteResult.Error + Environment.NewLine + errorMessage;
                                }

                                var errorResult = new TaskExecuteResult(stopwatch.Elapsed, errorMessage);
                                return new SessionStartResult<T>(vendorId, sessionKey, errorResult);
                            }
                        }
                        
                        // A failed but non-throwing StartInternal result is returned unchanged and
                        // leaves the object's session state untouched.
                        if (startSessionResult.ExecuteResult.IsSuccess)
                        {
                            // Written before the flag is claimed so that a continuation that later
                            // sees state 1 reads this result.
                            startedResult = startSessionResult;
                            // Claims the undecided state for the worker; a result of 2 means the
                            // caller already received the timeout result.
                            if (Interlocked.CompareExchange(ref startState, 1, 0) == 2)
                            {
                                // The start finished after the timeout result was returned, so
                                // the session that nobody holds is closed again.
                                _sessionId = startSessionResult.SessionId;
                                StopInternal(sessionKey);
                                return startSessionResult;
                            }

                            // These fields are set only when the worker won the race, so a
                            // timed-out start never leaves a live id behind.
                            _startSession = DateTime.Now;
                            _isSuccess = true;
                            _sessionId = startSessionResult.SessionId;
                        }

                        return startSessionResult;
                    }
                    catch (Exception exception)
                    {
                        _logger.Error("{0}, {1}. Message:{2}", sessionKey.DeviceInfo, sessionKey.StreamInfo, exception.Message);

                        // Marking the start as failed makes a later StopAsync return the
                        // session-not-exist result without calling StopInternal.
                        _isSuccess = false;
                        _sessionId = default(T);
                        var exceptionResult = new TaskExecuteResult(stopwatch.Elapsed, exception.Message);
                        return new SessionStartResult<T>(vendorId, sessionKey, _sessionId, exceptionResult);
                    }
                    finally
                    {
                        stopwatch.Stop();
                    }
                }, token).SetTimeout(TIMEOUT_AUTORIZATION_SESSION * 1000, token).ContinueWith(executedTask =>
                {
                    // Only a timeout is rewritten here; every other outcome goes to the else
                    // branch.
                    if (executedTask.IsFaulted && (executedTask.Exception != null && (executedTask.Exception.InnerExceptions != null
                                                   && executedTask.Exception.InnerExceptions.Count > 0 && executedTask.Exception.InnerExceptions[0] is TimeoutException)))
                    {
                        // Claims the undecided state for the timeout. If the worker already stored
                        // state 1, its start succeeded just before the timeout fired, so the real
                        // result is returned; otherwise the worker will close the session itself
                        // when it finishes.
                        if (Interlocked.CompareExchange(ref startState, 2, 0) == 1)
                        {
                            return startedResult;
                        }

                        // The timeout result carries the default id, and Contains no longer
                        // matches the old id.
                        _sessionId = default(T);

                        var executeResult = new TaskExecuteResult(TimeSpan.Zero, executedTask.Exception.InnerExceptions[0].Message);
                        return new SessionStartResult<T>(vendorId, sessionKey, _sessionId, executeResult);
                    }
                    else
                    {
                        // The worker catches its own exceptions, so this normally yields the
                        // worker's result; reading Result of a faulted or cancelled task throws
                        // AggregateException.
                        return executedTask.Result;
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Остановка сессии
        /// </summary>
        public Task<ISessionStopResult<T>> StopAsync(CancellationToken token)
        {
            // Reads the key that StartAsync stored, so StopAsync has to be called after
            // StartAsync.
            var sessionKey = SessionKey;
            var deviceInfo = sessionKey.DeviceInfo;
            var stramInfo = sessionKey.StreamInfo;

            // While callers still hold the session through StartUse, the stop is refused and
            // returned as an already-completed failure.
            if (!IsCanStop)
            {
                var errorMessage = String.Format(PluginCoreResources.BaseSessionAutorization_SessionUse, deviceInfo, stramInfo);
                var executeResult = new TaskExecuteResult(TimeSpan.Zero, errorMessage);
                ISessionStopResult<T> stopResult = new SessionStopResult<T>(_sessionId, sessionKey, executeResult);
                return stopResult.InTask();
            }

            // A cancelled token or a start that threw ends here with no device call; a null
            // _isSuccess, meaning no start outcome was recorded, still goes on to StopInternal.
            if (token.IsCancellationRequested
                || (_isSuccess != null && !_isSuccess.Value))
            {
                var errorMessage = String.Format(PluginCoreResources.BaseDeviceAutorization_SesionNotExist, deviceInfo, stramInfo);
                var executeResult = new TaskExecuteResult(TimeSpan.Zero, errorMessage);
                ISessionStopResult<T> stopResult = new SessionStopResult<T>(_sessionId, sessionKey, executeResult);
                return stopResult.InTask();
            }

            return Task<ISessionStopResult<T>>.Factory.StartNew(() =>
                                                                    {
                                                                        var stopwatch = new Stopwatch();
                                                                        stopwatch.Start();
                                                                        try
                                                                        {
                                                                            return StopInternal(sessionKey);
                                                                        }
                                                                        catch (Exception exception)
                                                                        {
                                                                            _logger.Error("{0}, {1}. Message:{2}", sessionKey.DeviceInfo, sessionKey.StreamInfo, exception.Message);
                                                                            var exceptionResult = new TaskExecuteResult(stopwatch.Elapsed, exception.Message);
                                                                            return new SessionStopResult<T>(_sessionId, sessionKey, exceptionResult);
                                                                        }
                                                                        finally
                                                                        {
                                                                            // Runs on success, exception or return, so the id is
                                                                            // cleared after any stop attempt that reached the
                                                                            // worker.
                                                                            _sessionId = default(T);
                                                                            stopwatch.Stop();
                                                                        }
                                                                    }, token).SetTimeout(TIMEOUT_AUTORIZATION_SESSION * 1000, token).ContinueWith(executedTask =>
                                                                    {
                                                                        // On timeout the id is cleared at once and a timeout
                                                                        // result is returned, even though StopInternal may
                                                                        // still be running on the worker.
                                                                        if (executedTask.IsFaulted && (executedTask.Exception != null && (executedTask.Exception.InnerExceptions != null
                                                                                                                                          && executedTask.Exception.InnerExceptions.Count > 0 && executedTask.Exception.InnerExceptions[0] is TimeoutException)))
                                                                        {
                                                                            _sessionId = default(T);

                                                                            var executeResult = new TaskExecuteResult(TimeSpan.Zero, executedTask.Exception.InnerExceptions[0].Message);
                                                                            return new SessionStopResult<T>(_sessionId, sessionKey, executeResult);
                                                                        }
                                                                        else
                                                                        {
                                                                            return executedTask.Result;
                                                                        }
                                                                    }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// Относится ли номер к этой сессии
        /// </summary>
        /// <param name="sessionId"></param>
        public Boolean Contains(T sessionId)
        {
            // Object.Equals compares the stored id with the argument and also handles null ids of
            // a reference T.
            return Object.Equals(_sessionId, sessionId);
        }

        /// <summary>
        /// Занять 
        /// </summary>
        public void StartUse()
        {
            // Interlocked keeps the count correct when several callers claim the session at once.
            Interlocked.Increment(ref _awaiterUses);
        }

        /// <summary>
        /// Освободить
        /// </summary>
        public Boolean StopUse()
        {
            // Decrement then clamp: with a count of 0, an extra StopUse gives -1, the exchange
            // puts it back to 0 and the method returns true.
            Interlocked.Decrement(ref _awaiterUses);
            Interlocked.CompareExchange(ref _awaiterUses, 0, -1);
            // True tells the caller that no users remain and StopAsync will not refuse on the
            // usage count.
            return IsCanStop;
        }

        #endregion
        
        #region implementation IDisposable

        /// <summary>
        /// Удалить
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Repeated calls, including the finalizer after an explicit Dispose, return at once.
            if (_isDisposed)
                return;

            // Set first so a StartAsync call that arrives during or after disposal gets the
            // disposed result.
            _isDisposed = true;

            // Only an explicit Dispose suppresses the finalizer; the finalizer path passes false.
            if (disposing)
                GC.SuppressFinalize(this); 

            // Clearing the user count makes StopAsync pass its IsCanStop check even while users
            // are still registered.
            _awaiterUses = 0;
            // Only runs if StartAsync stored a key; the returned task is not awaited, so disposal
            // does not wait for the device call.
            if (SessionKey != null)
                StopAsync(CancellationToken.None);
            // Set after StopAsync has already passed its _isSuccess check, so this stop still runs
            // while any later StopAsync returns the session-not-exist result.
            _isSuccess = false;
        }

        /// <summary>
        /// Освсвобождение ресурсов
        /// </summary>
        ~BaseSessionAutorization()
        {
            // Reaches the same cleanup as Dispose, including the fire-and-forget stop.
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Called on the worker thread after a successful ping; the returned SessionId and
        /// ExecuteResult.IsSuccess decide the outcome, and any exception it throws becomes a failed
        /// result with the default id.
        /// </summary>
        protected abstract ISessionStartResult<T> StartInternal(Int32 vendorId, ISessionKey sessionKey, CancellationToken token);
        /// <summary>
        /// Called from the StopAsync worker, and from the StartAsync worker when a start finishes
        /// after its timeout; in that case _sessionId is set just before the call.
        /// </summary>
        protected abstract ISessionStopResult<T> StopInternal(ISessionKey sessionKey);
    }
}
