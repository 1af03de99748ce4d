/*
 * Manages authorization sessions for devices, keyed by device and stream, through a holder that
 * keeps an opened list and a removed list. Start reuses a live session under a lock built from the
 * session key, pulling it back from the removed list if needed; otherwise it calls StartInternal,
 * and each reuse counts a use. Stop closes nothing: once StopUse allows it, the session moves to
 * the removed list. ClearResources later stops the removed sessions the holder returns for a time
 * limit and deletes them, while GetSession and Start can revive a removed session before that
 * happens. Dispose stops every session the holder returns and then calls DisposeInternal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using NLog;

using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Base.SessionAutorization.Lockers;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    public abstract partial class BaseDeviceAutorization<TH, TS, T> : IBaseDeviceAutorization<T>, IDisposable
        where TH: class, IBaseSessionHolder<TS, T>
        where TS : class, IBaseSessionAutorization<T>
    {
        #region Fields

        /// <summary>
        /// Set once by Dispose so a later call returns at once; volatile so a value written on one
        /// thread is seen on others.
        /// </summary>
        private volatile bool _isDisposed;
        /// <summary>
        /// Holds the opened and removed session lists that every method here reads and moves
        /// sessions between.
        /// </summary>
        protected readonly TH _autorizationHolder;
        /// <summary>
        /// Static, so all instances of the same closed generic type share one logger; only Dispose
        /// writes to it, to log stop failures.
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Props and ctor

        /// <summary>
        /// Written into every start result, both successful and failed.
        /// </summary>
        protected abstract int VendorId { get; }

        /// <summary>
        /// Checked by Start and StartAsync before any lock is taken; false yields a failed result
        /// without touching the holder.
        /// </summary>
        protected abstract bool CanConnectingWithAutorization(DeviceInfo deviceInfo);

        protected BaseDeviceAutorization(TH autorizationHolder)
        {
            _autorizationHolder = autorizationHolder;
        }

        #endregion

        #region Methods

        public Task<ISessionStartResult<T>> StartAsync(StartSessionInfo startInfo, CancellationToken token)
        {
            #region Проверка авторизированности

            DeviceInfo deviceInfo = startInfo.DeviceInfo;
            StreamInfo streamInfo = startInfo.StreamInfo;
            SessionKey sessionKey = new SessionKey(deviceInfo, streamInfo);
            // A failed check returns a completed task carrying the reason and zero elapsed time;
            // no session is looked up or created.
            if (!CanConnectingWithAutorization(deviceInfo))
            {
                string reason = string.Format(PluginCoreResources.BaseDeviceAutorization_AutorizationDataIsEmpty, deviceInfo, deviceInfo.AutorizationInfo);
                TaskExecuteResult result = new TaskExecuteResult(TimeSpan.Zero, reason);
                ISessionStartResult<T> nonAutoedResult = new SessionStartResult<T>(VendorId, sessionKey, result);
                return nonAutoedResult.InTask();
            }
            #endregion

            // The lock is built from this session key, so the lookup and StartInternal act as one
            // step. An opened or removed session that is not disposed wins and gets a use counted;
            // only when none is found does StartInternal create one.
            using (SessionHybridLocker locker = new SessionHybridLocker(sessionKey, token, false))
            {
                return locker.EnterAsync(cancelToken => !GetSessionStartResult(sessionKey, true, out ISessionStartResult<T> existSession) ? StartInternal(sessionKey, cancelToken) : existSession);
            }
        }

        /// <summary>
        /// Blocking twin of StartAsync, with the same check and lookup order, entering the lock
        /// with Enter instead of EnterAsync.
        /// </summary>
        public ISessionStartResult<T> Start(StartSessionInfo startInfo, CancellationToken token)
        {
            #region Проверка авторизированности

            DeviceInfo deviceInfo = startInfo.DeviceInfo;
            StreamInfo streamInfo = startInfo.StreamInfo;
            SessionKey sessionKey = new SessionKey(deviceInfo, streamInfo);
            if (!CanConnectingWithAutorization(deviceInfo))
            {
                string reason = string.Format(PluginCoreResources.BaseDeviceAutorization_AutorizationDataIsEmpty, deviceInfo, deviceInfo.AutorizationInfo);
                TaskExecuteResult result = new TaskExecuteResult(TimeSpan.Zero, reason);
                ISessionStartResult<T> nonAutoedResult = new SessionStartResult<T>(VendorId, sessionKey, result);
                return nonAutoedResult;
            }
            #endregion

            using (SessionHybridLocker locker = new SessionHybridLocker(sessionKey, token, false))
            {
                return locker.Enter(cancelToken => !GetSessionStartResult(sessionKey, true, out ISessionStartResult<T> existSession) ? StartInternal(sessionKey, cancelToken) : existSession);
            }
        }

        /// <summary>
        /// The lock is entered with CancellationToken.None, so the token argument cannot cancel a
        /// stop; the work only queues the session in the removed list.
        /// </summary>
        public Task<ISessionStopResult<T>> StopAsync(StopSessionInfo stopInfo, CancellationToken token)
        {
            DeviceInfo deviceInfo = stopInfo.DeviceInfo;
            StreamInfo streamInfo = stopInfo.StreamInfo;
            SessionKey sessionKey = new SessionKey(deviceInfo, streamInfo);
            using (SessionHybridLocker locker = new SessionHybridLocker(sessionKey, CancellationToken.None, false))
            {
                return locker.EnterAsync(cancelToken =>
                {
                    return AddSessionToRemove(sessionKey);
                });
            }
        }

        /// <summary>
        /// Blocking twin of StopAsync; DisposeSessionInternal calls it once per key.
        /// </summary>
        public ISessionStopResult<T> Stop(StopSessionInfo stopInfo, CancellationToken token)
        {
            DeviceInfo deviceInfo = stopInfo.DeviceInfo;
            StreamInfo streamInfo = stopInfo.StreamInfo;
            SessionKey sessionKey = new SessionKey(deviceInfo, streamInfo);
            using (SessionHybridLocker locker = new SessionHybridLocker(sessionKey, CancellationToken.None, false))
            {
                return locker.Enter(cancelToken =>
                {
                    return AddSessionToRemove(sessionKey);
                });
            }
        }

        /// <summary>
        /// Looks the session up again in the opened list, which by now also holds one revived from
        /// removed, and counts a use; a missing session is skipped.
        /// </summary>
        private void SetUseSession(ISessionKey sessionKey)
        {
            TS sessionAutorization = _autorizationHolder.GetByKey(sessionKey);
            sessionAutorization?.StartUse();
        }

        /// <summary>
        /// Runs GetSession synchronously on the calling thread and wraps the result in a completed
        /// task.
        /// </summary>
        public Task<ISessionStartResult<T>> GetSessionAsync(SessionInfo sessionInfo, CancellationToken token, bool isStopSession = false)
        {
            ISessionStartResult<T> result = GetSession(sessionInfo, token, isStopSession);

            return result.InTask();
        }

        /// <summary>
        /// Unlike Start, this skips the authorization check and never creates a session. It finds
        /// one in opened, else revives one from removed, else returns a failed not-exist result.
        /// With isStopSession true it returns the id without counting a use.
        /// </summary>
        public ISessionStartResult<T> GetSession(SessionInfo sessionInfo, CancellationToken token, bool isStopSession = false)
        {
            DeviceInfo deviceInfo = sessionInfo.DeviceInfo;
            StreamInfo streamInfo = sessionInfo.StreamInfo;
            SessionKey sessionKey = new SessionKey(deviceInfo, streamInfo);
            // The lookup, the move back from the removed list and the use count run under the key
            // lock, so cleanup cannot close the same session at the same moment.
            using (SessionHybridLocker locker = new SessionHybridLocker(sessionKey, token, false))
            {
                return locker.Enter(cancelToken =>
                {
            TS sessionAutorization = _autorizationHolder.GetByKey(sessionKey);
            //если добавлена в сессию на удаление, то удалить из Removed и вернуться в сессионы 
            if (sessionAutorization == null)
            {
                sessionAutorization = _autorizationHolder.GetRemovedByKey(sessionKey);
                if (sessionAutorization != null)
                {
                    // Moving it back puts the session in the opened list again before its use is
                    // counted.
                    _autorizationHolder.FromRemovedToOpenedSession(sessionKey);
                }
            }
            if (sessionAutorization == null)
            {
                string reason = string.Format(PluginCoreResources.BaseDeviceAutorization_SesionNotExist, deviceInfo, streamInfo != null ? streamInfo.ToString() : "");
                TaskExecuteResult result = new TaskExecuteResult(TimeSpan.Zero, reason);
                ISessionStartResult<T> nonAutoedResult = new SessionStartResult<T>(VendorId, sessionKey, result);
                return nonAutoedResult;
            }

            if (!isStopSession)
            {
                sessionAutorization.StartUse();
            }
            // Zero elapsed time: the session was taken from the lists without new work.
            TaskExecuteResult executeResult = new TaskExecuteResult(TimeSpan.Zero);
            return new SessionStartResult<T>(VendorId, sessionKey, sessionAutorization.SessionId, executeResult);
                });
            }
        }

        /// <summary>
        /// Не использовать индивидуальные параметры
        /// </summary>
        public Task<bool> DisposeSessionAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            // Passing token to StartNew cancels the task if the token is set before it starts.
            // Opened keys are handled first, then removed keys, each through Stop; the result is
            // always true.
            return Task.Factory.StartNew(() =>
            {
                IEnumerable<ISessionKey> allKeys = _autorizationHolder.GetKeysByParams(disposeInfo.DeviceInfo);
                DisposeSessionInternal(token, allKeys);
                IEnumerable<ISessionKey> allRemovedKeys = _autorizationHolder.GetRemovedKeysByParams(disposeInfo.DeviceInfo);
                DisposeSessionInternal(token, allRemovedKeys);
                return true;
            }, token);
        }

        /// <summary>
        /// Same as the previous overload, but keys are filtered by both device and stream.
        /// </summary>
        public Task<bool> DisposeSessionAsync(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            return Task.Factory.StartNew(() =>
            {
                IEnumerable<ISessionKey> allKeys = _autorizationHolder.GetKeysByParams(deviceInfo, streamInfo);
                DisposeSessionInternal(token, allKeys);
                IEnumerable<ISessionKey> allRemovedKeys = _autorizationHolder.GetRemovedKeysByParams(deviceInfo, streamInfo);
                DisposeSessionInternal(token, allRemovedKeys);
                return true;
            }, token);
        }

        public bool DisposeSession(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            // The removed list is searched only when the opened lookup returns null, not when it
            // returns an empty sequence.
            IEnumerable<ISessionKey> allKeys = _autorizationHolder.GetKeysByParams(deviceInfo, streamInfo) ?? _autorizationHolder.GetRemovedKeysByParams(deviceInfo, streamInfo);
            return DisposeSessionInternal(token, allKeys);
        }

        /// <summary>
        /// Finds keys by session id, in opened first and in removed only on null, and closes them
        /// at once rather than queueing them in the removed list.
        /// </summary>
        public void AutoCloseSessionId(T sesionId)
        {
            IEnumerable<ISessionKey> keys = _autorizationHolder.GetKeysBySessionId(sesionId) ?? _autorizationHolder.GetRemovedKeysBySessionId(sesionId);
            AutoCloseSession(keys);
        }

        /// <summary>
        /// Second stage of a stop: the holder picks removed sessions by topLimit. Each one is
        /// stopped under its own key lock, so a concurrent GetSession or Start for that key cannot
        /// revive it while the stop runs.
        /// </summary>
        public void ClearResources(TimeSpan topLimit)
        {
            IEnumerable<TS> removedSessions = _autorizationHolder.GetRemovedSessions(topLimit);
            foreach (TS session in removedSessions)
            {
                using (SessionHybridLocker locker = new SessionHybridLocker(session.SessionKey, CancellationToken.None, false))
                {
                    locker.Enter(cancelToken =>
                    {
                        return StopInternal(session, cancelToken);
                    });
                }
            }
        }
        #endregion

        #region Private methods
        #region IDisposable

        protected virtual void DisposeInternal()
        {
        }

        public void Dispose()
        {

            if (_isDisposed)
                return;

            // Set before the stops begin, so a later call does not repeat them.
            _isDisposed = true;

            try
            {
                IEnumerable<TS> sessions = _autorizationHolder.GetAll();
                // Sessions are stopped in parallel. Task.WaitAll waits at most 10000 ms and on
                // timeout returns false without throwing, so Dispose can go on while stops still
                // run. Faulted stops raise an exception that is logged, not rethrown.
                Task[] tasks = sessions.Select(session => session.StopAsync(CancellationToken.None)).Cast<Task>().ToArray();
                Task.WaitAll(tasks, 10000);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);
            }

            // Runs even when stopping failed, as the last cleanup step for subclasses.
            DisposeInternal();
        }

        #endregion

        /// <summary>
        /// The caller holds the key lock; the method blocks until the session's StopAsync finishes.
        /// </summary>
        private ISessionStopResult<T> StopInternal(TS session, CancellationToken token)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            ISessionKey sessionKey = session.SessionKey;
            DeviceInfo deviceInfo = sessionKey.DeviceInfo;
            StreamInfo streamInfo = sessionKey.StreamInfo;

            // The use check is repeated because the session may have been used again since it was
            // queued; if still in use, it stays queued and the reason is returned with the elapsed
            // time.
            if (!session.StopUse())
            {
                sw.Stop();
                string reason = string.Format(PluginCoreResources.BaseSessionAutorization_SessionUse, deviceInfo, streamInfo != null ? streamInfo.ToString() : "");
                TaskExecuteResult result = new TaskExecuteResult(sw.Elapsed, reason);
                return new SessionStopResult<T>(session.SessionId, sessionKey, result);
            }

            // ExecuteSynchronously runs the continuation on the thread that completes StopAsync,
            // and the outer .Result blocks the caller, which keeps the whole stop inside the key
            // lock.
            return session.StopAsync(token).ContinueWith((task) =>
            {
                ISessionKey innerSessionKey = task.Result.SessionKey;
                try
                {
                    // On cancellation the session stays in the holder, so a later ClearResources
                    // can try again, and a result with the cancel reason replaces the session's
                    // own result.
                    if (task.IsCanceled || token.IsCancellationRequested)
                    {
                        //результат операции
                        string reason = string.Format(PluginCoreResources.BaseDeviceAutorization_AutorizationStopOperationCancel, task.Result.SessionId);
                        TaskExecuteResult result = new TaskExecuteResult(sw.Elapsed, reason);
                        return new SessionStopResult<T>(task.Result.SessionId, innerSessionKey, result);
                    }
                    else
                    {
                        // The session is deleted from the holder only after a stop that was not
                        // cancelled.
                        _autorizationHolder.RemoveByKey(innerSessionKey);
                    }
                }
                finally
                {
                    sw.Stop();
                }
                //результат операции
                return task.Result;
            }, TaskContinuationOptions.ExecuteSynchronously).Result;
        }

        /// <summary>
        /// Checks the opened list first, then removed. With isSetUse, a use is counted on whichever
        /// session was found, after it is back in the opened list.
        /// </summary>
        private bool GetSessionStartResult(SessionKey sessionKey, bool isSetUse, out ISessionStartResult<T> existSession)
        {
            existSession = GetExistSession(sessionKey) ?? GetExistSessionInRemoved(sessionKey);
            if (existSession != null)
            {
                if (isSetUse)
                {
                    SetUseSession(sessionKey);
                }
                return true;
            }
            return false;
        }

        private ISessionStartResult<T> GetExistSessionInRemoved(ISessionKey sessionKey)
        {
            // The move happens before the IsDisposed check, so a disposed session is moved to
            // opened even though null is returned and Start goes on to StartInternal.
            TS sessionAutorization = _autorizationHolder.FromRemovedToOpenedSession(sessionKey);
            if (sessionAutorization != null && !sessionAutorization.IsDisposed)
            {
                TaskExecuteResult executeResult = new TaskExecuteResult(TimeSpan.Zero);
                return new SessionStartResult<T>(VendorId, sessionKey, sessionAutorization.SessionId, executeResult);
            }
            return null;
        }

        private ISessionStartResult<T> GetExistSession(ISessionKey sessionKey)
        {
            TS sessionAutorization = _autorizationHolder.GetByKey(sessionKey);
            if (sessionAutorization != null && !sessionAutorization.IsDisposed)
            {
                TaskExecuteResult executeResult = new TaskExecuteResult(TimeSpan.Zero);
                return new SessionStartResult<T>(VendorId, sessionKey, sessionAutorization.SessionId, executeResult);
            }
            return null;
        }

        /// <summary>
        /// Each key is closed under its own lock. The session is taken out of the holder before
        /// Dispose, so no other caller can find it while it is being disposed. Keys whose GetByKey
        /// lookup returns null still yield a success result.
        /// </summary>
        protected void AutoCloseSession(IEnumerable<ISessionKey> existKeys)
        {
            foreach (ISessionKey keySession in existKeys)
            {
                using (SessionHybridLocker locker = new SessionHybridLocker(keySession, CancellationToken.None, false))
                {
                    #region Авто закрытие предыдущей сессии
                    locker.Enter(cancelToken =>
                   {
                       TS session = _autorizationHolder.GetByKey(keySession);
                       if (session != null)
                       {
                           _autorizationHolder.RemoveByKey(session.SessionKey);
                           session.Dispose();
                       }
                       TaskExecuteResult result = new TaskExecuteResult(TimeSpan.Zero);
                       // The caller ignores this result, so default(T) is used for the id.
                       return new SessionStopResult<T>(default(T), keySession, result);
                   });
                    #endregion
                }
            }
        }

        /// <summary>
        /// Always returns true; per-key stop results, including in-use refusals, are discarded.
        /// </summary>
        private bool DisposeSessionInternal(CancellationToken token, IEnumerable<ISessionKey> allKeys)
        {
            foreach (ISessionKey key in allKeys)
            {
                StopSessionInfo stopInfo = new StopSessionInfo(key.DeviceInfo, key.StreamInfo);
                Stop(stopInfo, token);
            }

            return true;
        }

        /// <summary>
        /// Called under the key lock. Only a session in the opened list can be queued; elapsed time
        /// is measured only on success, and refusals report zero.
        /// </summary>
        private ISessionStopResult<T> AddSessionToRemove(SessionKey sessionKey)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                DeviceInfo deviceInfo = sessionKey.DeviceInfo;
                StreamInfo streamInfo = sessionKey.StreamInfo;

                TS sessionAutorization = _autorizationHolder.GetByKey(sessionKey);
                if (sessionAutorization == null)
                {
                    //результат операции
                    string reason = string.Format(PluginCoreResources.BaseDeviceAutorization_SesionNotExist, deviceInfo, streamInfo != null ? streamInfo.ToString() : "");
                    TaskExecuteResult result = new TaskExecuteResult(TimeSpan.Zero, reason);
                    return new SessionStopResult<T>(default(T), sessionKey, result);
                }

                // StopUse false means the session is still in use; it stays opened, and the result
                // carries its id and the in-use reason.
                if (!sessionAutorization.StopUse())
                {
                    //результат операции
                    string reason = string.Format(PluginCoreResources.BaseSessionAutorization_SessionUse, deviceInfo, streamInfo != null ? streamInfo.ToString() : "");
                    TaskExecuteResult result = new TaskExecuteResult(TimeSpan.Zero, reason);
                    return new SessionStopResult<T>(sessionAutorization.SessionId, sessionKey, result);
                }

                // Queues the session for ClearResources instead of stopping it; until then
                // GetSession or Start can revive it.
                _autorizationHolder.AddOpenedToRemoveSession(sessionKey);
                sw.Stop();
                //результат операции
                TaskExecuteResult executeResult = new TaskExecuteResult(sw.Elapsed);
                return new SessionStopResult<T>(sessionAutorization.SessionId, sessionKey, executeResult);

            }
            finally
            {
                sw.Stop();
            }
        }
        #endregion
    }
}
