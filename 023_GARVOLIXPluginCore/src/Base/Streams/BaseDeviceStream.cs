/*
 * Tracks device streams by session id through a shared stream holder that keeps an opened set and
 * a removed set. A start first tries to attach the observer to an already started stream, which
 * may be pulled back from the removed set. Failing that, it starts an existing unstarted stream,
 * or creates one from the IoC container and stores it only on success. A stop detaches the
 * observer and, once none remain, moves the stream to the removed set; ClearResources later stops
 * such streams and drops them from the holder. Start, stop, reconnect and cleanup run inside a
 * StreamsHybridLocker built from the device and stream info, while dispose paths call Dispose on
 * streams and remove their keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.Streams.Lockers;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Streams;

namespace GARVOLIX.PluginCore.Base.Streams
{
    /// <summary>
    /// Базовый класс видео потка
    /// </summary>
    /// <typeparam name="TH">Тип холдера стримов</typeparam>
    /// <typeparam name="TS">Тип стрима</typeparam>
    /// <typeparam name="TSID">Тип SessionId</typeparam>
    public abstract class BaseDeviceStream<TH,TS, TSID> : IBaseDeviceStream<TSID> where TH : class, IBaseStreamHolder<TSID,TS> where TS :class, IBaseStream<TSID>
    {
        /// <summary>
        /// Static logger shared by all instances; in this class only Dispose writes to it, when
        /// disposing a stream throws.
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Set by the first Dispose call so that later calls return at once and the streams and
        /// DisposeInternal are not disposed again.
        /// </summary>
        private volatile bool _isDisposed;
        /// <summary>
        /// Holder of all streams for this instance, looked up by session id; GetByKey searches
        /// opened streams and GetRemovedByKey searches streams waiting for cleanup.
        /// </summary>
        protected readonly TH _streamHolder;
        protected abstract int VendorId { get; }

        protected BaseDeviceStream(TH streamHolder)
        {
            _streamHolder = streamHolder;
        }

        /// <summary>
        /// Asynchronous start that follows the same checks and order as Start, but runs them
        /// through the locker's EnterAsync and wraps the early result in a task.
        /// </summary>
        public Task<IStreamStartResult<TSID>> StartAsync(ISessionStartResult<TSID> session,
                                                         IStreamObserver streamObserver,
                                                         CancellationToken token)
        {
            DeviceInfo deviceInfo = session.SessionKey.DeviceInfo;
            StreamInfo streamInfo = session.SessionKey.StreamInfo;


            // Rejects a session whose id is non-null and equal to default(TSID); with TSID as int,
            // a session id of 0 gets a failed result here without touching the holder.
            if (session.SessionId != null && session.SessionId.Equals(default(TSID)))
            {
                string message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, deviceInfo, streamInfo);
                // The failure reports the session's own execute time as its elapsed time, since no
                // stream work was done.
                TaskExecuteResult resultExecute = new TaskExecuteResult(session.ExecuteResult.TimeExecute, message);
                IStreamStartResult<TSID> startResult = new StreamStartResult<TSID>(session.SessionId, streamInfo, resultExecute);
                return startResult.InTask();
            }

            // The rest runs as a delegate inside a locker built from this device, stream and
            // token; the delegate receives a token from the locker and passes it on.
            using (StreamsHybridLocker locker = new StreamsHybridLocker(deviceInfo, streamInfo, token))
            {
                return locker.EnterAsync(cancelToken =>
                    {
                        // Joining a stream that is already started only adds the observer; a
                        // non-null result ends the start here.
                        IStreamStartResult<TSID> result = AddInCurrentStream(session, streamObserver, streamInfo);
                        if (result != null) return result;

                        TS stream = _streamHolder.GetByKey(session.SessionId);

                        // A stream stored under this id but not started is restarted in place
                        // rather than replaced by a new instance.
                        if (stream != null && !stream.IsStarted)
                            return stream.Start(session, streamObserver, cancelToken);

                        return StartInternal(session, streamObserver, cancelToken);
                    });
            }
        }

        /// <summary>
        /// Synchronous twin of StartAsync: same id check, same locker and the same three-step
        /// choice of join, restart or create.
        /// </summary>
        public IStreamStartResult<TSID> Start(ISessionStartResult<TSID> session,
                                                         IStreamObserver streamObserver,
                                                         CancellationToken token)
        {
            DeviceInfo deviceInfo = session.SessionKey.DeviceInfo;
            StreamInfo streamInfo = session.SessionKey.StreamInfo;


            if (session.SessionId != null && session.SessionId.Equals(default(TSID)))
            {
                string message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, deviceInfo, streamInfo);
                TaskExecuteResult resultExecute = new TaskExecuteResult(session.ExecuteResult.TimeExecute, message);
                return new StreamStartResult<TSID>(session.SessionId, streamInfo, resultExecute);
            }

            using (StreamsHybridLocker locker = new StreamsHybridLocker(deviceInfo, streamInfo, token))
            {
                return locker.Enter(cancelToken =>
                    {
                        IStreamStartResult<TSID> result = AddInCurrentStream(session, streamObserver, streamInfo);
                        if (result != null) return result;

                        TS stream = _streamHolder.GetByKey(session.SessionId);

                        if (stream != null && !stream.IsStarted)
                            return stream.Start(session, streamObserver, cancelToken);

                        return StartInternal(session, streamObserver, cancelToken);
                    });
            }
        }

        /// <summary>
        /// Stopping here never stops the device stream; it only detaches the observer and may park
        /// the stream in the removed set.
        /// </summary>
        public Task<IStreamStopResult<TSID>> StopAsync(ISessionStartResult<TSID> session,
                                                       IStreamObserver streamObserver,
                                                       CancellationToken token)
        {
            DeviceInfo deviceInfo = session.SessionKey.DeviceInfo;
            StreamInfo streamInfo = session.SessionKey.StreamInfo;

            if (session.SessionId != null && session.SessionId.Equals(default(TSID)))
            {
                string message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, deviceInfo, streamInfo);
                // Unlike the start paths, the rejected stop reports zero elapsed time.
                TaskExecuteResult resultExecute = new TaskExecuteResult(TimeSpan.Zero, message);
                IStreamStopResult<TSID> stopResult = new StreamStopResult<TSID>(session.SessionId, streamInfo, resultExecute);
                return stopResult.InTask();
            }

            using (StreamsHybridLocker locker = new StreamsHybridLocker(deviceInfo, streamInfo, token))
            {
                return locker.EnterAsync(cancelToken => AddToRemovedStream(session, streamObserver, cancelToken));
            }
        }

        /// <summary>
        /// Synchronous twin of StopAsync, running the same detach step through the locker's Enter.
        /// </summary>
        public IStreamStopResult<TSID> Stop(ISessionStartResult<TSID> session,
                                           IStreamObserver streamObserver,
                                           CancellationToken token)
        {
            DeviceInfo deviceInfo = session.SessionKey.DeviceInfo;
            StreamInfo streamInfo = session.SessionKey.StreamInfo;

            if (session.SessionId != null && session.SessionId.Equals(default(TSID)))
            {
                string message = String.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, deviceInfo, streamInfo);
                TaskExecuteResult resultExecute = new TaskExecuteResult(TimeSpan.Zero, message);
                return new StreamStopResult<TSID>(session.SessionId, streamInfo, resultExecute);
            }

            using (StreamsHybridLocker locker = new StreamsHybridLocker(deviceInfo, streamInfo, token))
            {
                return locker.Enter(cancelToken => AddToRemovedStream(session, streamObserver, cancelToken));
            }
        }

        /// <summary>
        /// Reads information only from a started stream in the opened set, without taking the
        /// locker; a missing or unstarted stream gives a failed result.
        /// </summary>
        public Task<ICurrentStreamInfoResult> GetCurrentStreamInformationAsync(ISessionStartResult<TSID> session,
                                                                                CancellationToken token)
        {
            DeviceInfo deviceInfo = session.SessionKey.DeviceInfo;
            StreamInfo streamInfo = session.SessionKey.StreamInfo;

            TS stream = _streamHolder.GetByKey(session.SessionId);

            if (stream == null || !stream.IsStarted)
            {
                string message = String.Format(PluginCoreResources.BaseDeviceStream_CurrentStreamInformation_StreamIsNull, deviceInfo, streamInfo);
                TaskExecuteResult resultExecute = new TaskExecuteResult(TimeSpan.Zero, message);
                ICurrentStreamInfoResult result = new CurrentStreamInfoResult(resultExecute);
                return result.InTask();
            }

            // The continuation turns cancellation of the inner task, or of the caller's token,
            // into a result carrying the cancel message; otherwise task.Result is returned, which
            // rethrows a faulted task's exception as an AggregateException.
            return stream.GetCurrentStreamInformationAsync(token).ContinueWith(task =>
                {
                    if (task.IsCanceled || token.IsCancellationRequested)
                    {
                        string message = String.Format(PluginCoreResources.BaseDeviceAutorization_CurrentStreamInformationCancel, deviceInfo, streamInfo);
                        TaskExecuteResult resultExecute = new TaskExecuteResult(session.ExecuteResult.TimeExecute, message);
                        return new CurrentStreamInfoResult(resultExecute);
                    }
                    return task.Result;
                });
        }

        /// <summary>
        /// Synchronous version: same lookup and failure result, then delegates to the stream with
        /// no cancellation mapping.
        /// </summary>
        public ICurrentStreamInfoResult GetCurrentStreamInformation(ISessionStartResult<TSID> session, CancellationToken token)
        {

            DeviceInfo deviceInfo = session.SessionKey.DeviceInfo;
            StreamInfo streamInfo = session.SessionKey.StreamInfo;

            var stream = _streamHolder.GetByKey(session.SessionId);

            if (stream == null || !stream.IsStarted)
            {
                string message = String.Format(PluginCoreResources.BaseDeviceStream_CurrentStreamInformation_StreamIsNull, deviceInfo, streamInfo);
                TaskExecuteResult resultExecute = new TaskExecuteResult(TimeSpan.Zero, message);
                ICurrentStreamInfoResult result = new CurrentStreamInfoResult(resultExecute);
                return result;
            }

            return stream.GetCurrentStreamInformation(token);
        }


        /// <summary>
        /// Disposes every stream of the device, first those returned from the opened set and then
        /// those from the removed set, removing each key; the task returns true once both passes
        /// finish.
        /// </summary>
        public Task<bool> DisposeStreamAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            return Task.Factory.StartNew(() =>
            {
                var streams = _streamHolder.GetAllValuesByParams(disposeInfo.DeviceInfo);
                DisposeStreamInternal(streams);

                var removedStreams = _streamHolder.GetAllRemovedValuesByParams(disposeInfo.DeviceInfo);
                DisposeStreamInternal(removedStreams);
                return true;
            },
            token);
        }

        /// <summary>
        /// Runs DisposeStream on the task factory; the token is given to StartNew and to
        /// DisposeStream.
        /// </summary>
        public Task<DisposeStreamResult> DisposeStreamAsync(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            return Task.Factory.StartNew(() => DisposeStream(deviceInfo,streamInfo,token), token);
        }

        /// <summary>
        /// Disposes the streams matching both device and stream info, opened first and then
        /// removed, and reports the time taken.
        /// </summary>
        public DisposeStreamResult DisposeStream(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                var streams = _streamHolder.GetAllValuesByParams(deviceInfo, streamInfo);
                DisposeStreamInternal(streams);

                var removedStreams = _streamHolder.GetAllRemovedValuesByParams(deviceInfo, streamInfo);
                DisposeStreamInternal(removedStreams);

                // Elapsed is read here, before the finally block stops the stopwatch, so the
                // result holds the real duration.
                return new DisposeStreamResult(deviceInfo, streamInfo, new TaskExecuteResult(stopwatch.Elapsed));
            }
            finally
            {
                stopwatch.Stop();
            }            
        }

        /// <summary>
        /// Reconnects a stream found in either the opened or the removed set; with no stream for
        /// the id there is nothing to reconnect and true is returned.
        /// </summary>
        public bool ReconnectStream(ISessionStartResult<TSID> session, CancellationToken token)
        {
            var existStream = _streamHolder.GetByKey(session.SessionId) ?? _streamHolder.GetRemovedByKey(session.SessionId);
            if (existStream == null)
                return true;

            DeviceInfo deviceInfo = session.SessionKey.DeviceInfo;
            StreamInfo streamInfo = session.SessionKey.StreamInfo;

            using (StreamsHybridLocker locker = new StreamsHybridLocker(deviceInfo, streamInfo, token))
            {
                // The reconnect runs inside the locker for this device and stream, with the token
                // the locker supplies.
                return locker.Enter(cancelToken =>
                    {
                        return existStream.Reconnect(session, cancelToken);
                    });
            }
        }

        /// <summary>
        /// Closes a session by id: disposes its stream from whichever set holds it and removes the
        /// key.
        /// </summary>
        public void AutoCloseSessionId(TSID sesionId)
        {
            try
            {
                //Ищет открытый
                var stream = _streamHolder.GetByKey(sesionId) ?? _streamHolder.GetRemovedByKey(sesionId);
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
            finally
            {
                // The key is removed in finally, so it leaves the holder even when the stream's
                // Dispose throws, and the exception still reaches the caller.
                _streamHolder.RemoveByKey(sesionId);
            }
        }

        /// <summary>
        /// Stops each stream that the holder returns from GetRemovedStreams for the given limit and
        /// removes it from the holder, each under its own locker with no cancellation.
        /// </summary>
        public void ClearResources(TimeSpan topLimit)
        {
            foreach (var stream in _streamHolder.GetRemovedStreams(topLimit))
            {
                // Copied into a local that the locker delegate captures, so each delegate stops
                // its own stream.
                var currentStream = stream;
                using (StreamsHybridLocker locker = new StreamsHybridLocker(currentStream.DeviceInfo, currentStream.StreamInfo, CancellationToken.None))
                {
                    locker.Enter(cancelToken => StopInternal(currentStream, cancelToken));
                }
            }
        }

        /// <summary>
        /// Hook for subclasses, called at the end of Dispose after the streams from GetAllValues
        /// have been disposed.
        /// </summary>
        protected virtual void DisposeInternal() {}

        #region IDisposable

        public void Dispose()
        {
            if(_isDisposed)
                return;
            _isDisposed = true;

            try
            {
                // An exception from one stream ends this loop, so later streams are skipped, but
                // it is logged and DisposeInternal below still runs.
                foreach (TS stream in _streamHolder.GetAllValues())
                {
                    stream.Dispose();    
                }
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                _logger.Error(exception.StackTrace);
            }

            DisposeInternal();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Creates and starts a new stream once no started stream could be joined and no stored one
        /// could be restarted.
        /// </summary>
        private IStreamStartResult<TSID> StartInternal(ISessionStartResult<TSID> session,
                                                       IStreamObserver streamObserver ,
                                                       CancellationToken cancellationToken)
        {
            // Repeats the join check so that an observer is never given a second stream for the
            // same session.
            var startIfOpened = AddInCurrentStream(session, streamObserver, session.SessionKey.StreamInfo);
            if(startIfOpened != null) return startIfOpened;

            TS createStream = IoCPluginCore.Instance.Get<TS>();
            var startResult = createStream.Start(session, streamObserver, cancellationToken);
            if (startResult.ExecuteResult.IsSuccess)
            {
                // Only a successful start is stored, under the session id returned by the start
                // result; a failed stream is not added to the holder.
                _streamHolder.AddStream(startResult.SessionId, createStream);
            }
            return startResult;
        }

        /// <summary>
        /// Stops a stream with a null observer and always removes its key, whether Stop returns
        /// normally or throws.
        /// </summary>
        private IStreamStopResult<TSID> StopInternal(TS stream, CancellationToken cancellationToken)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            IStreamStopResult<TSID> result;

            try
            {
                return stream.Stop(null, cancellationToken);
            }
            catch
            {
                // Any exception from Stop becomes a result with the cancel message and the time
                // spent so far.
                string message = String.Format(PluginCoreResources.BaseDeviceAutorization_StopStreamOperationCancel, stream.SessionId);

                var resultExecute = new TaskExecuteResult(stopwatch.Elapsed, message);
                result = new StreamStopResult<TSID>(stream.SessionId, stream.StreamInfo, resultExecute);
            }
            finally
            {
                stopwatch.Stop();
                // Removal sits in finally so the stream also leaves the holder on the normal
                // return path.
                _streamHolder.RemoveByKey(stream.SessionId);
            }
            return result;            
        }

        /// <summary>
        /// Returns a success result after adding the observer to a started stream, or null so that
        /// the caller goes on to restart or create one.
        /// </summary>
        private IStreamStartResult<TSID> AddInCurrentStream(ISessionStartResult<TSID> session,
                                                            IStreamObserver streamObserver,
                                                            StreamInfo streamInfo)
        {
            //Экспериментально, пытаемся добавить в уход связи
            var stream = _streamHolder.GetByKey(session.SessionId) ?? _streamHolder.FromRemovedToOpenedStream(session.SessionId);
            // A stream from the removed set is moved back to the opened set before this check, so
            // an unstarted one stays opened and the caller's GetByKey then finds it and restarts
            // it.
            if (stream != null && stream.IsStarted)
            {
                //Есть необходимый поток, просто добавим в него новый observer
                stream.AddObserver(streamObserver);

                // No new stream work happens, so the session's own execute time is reported.
                TaskExecuteResult result = new TaskExecuteResult(session.ExecuteResult.TimeExecute);
                return new StreamStartResult<TSID>(session.SessionId, streamInfo, result);
            }
            return null;
        }

        /// <summary>
        /// Disposes each given stream and removes its key even if Dispose throws; such an exception
        /// still leaves the loop and skips the remaining streams.
        /// </summary>
        private void DisposeStreamInternal(IEnumerable<TS> allValues)
        {
            foreach (TS stream in allValues)
            {
                try
                {
                    stream.Dispose();
                }
                finally
                {
                    _streamHolder.RemoveByKey(stream.SessionId);
                }
            }
        }

        /// <summary>
        /// Detaches the observer from the opened stream and, when it was the last one, moves the
        /// stream to the removed set, where a later start can revive it or ClearResources can stop
        /// it.
        /// </summary>
        private IStreamStopResult<TSID> AddToRemovedStream(ISessionStartResult<TSID> session,
                                                           IStreamObserver streamObserver,
                                                           CancellationToken cancelToken)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                StreamInfo streamInfo = session.SessionKey.StreamInfo;
                
                TS stream = _streamHolder.GetByKey(session.SessionId);

                // An id with no opened stream still gives a success result, so stopping twice or
                // stopping an unknown session is harmless here.
                if (stream == null)
                {
                    var result = new TaskExecuteResult(stopwatch.Elapsed);
                    return new StreamStopResult<TSID>(session.SessionId, streamInfo, result);
                }

                stream.RemoveObserver(streamObserver);
                // The stream keeps running while it has any observer; only when the last one
                // leaves is it parked as removed.
                if(stream.IsEmptyObserver())
                {
                    _streamHolder.AddOpenedToRemovedStream(session.SessionId);
                }
                return new StreamStopResult<TSID>(session.SessionId, streamInfo, new TaskExecuteResult(stopwatch.Elapsed));
            }
            finally
            {
                stopwatch.Stop();
            }            
        }
        #endregion
    }
}
