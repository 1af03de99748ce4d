using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results.Streams;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// Base for vendor stream parts: every stream call first obtains an authorised device session
    /// from TA, then resolves a fresh TST stream manager from the plugin container and hands it
    /// that session.
    /// </summary>
    public abstract class BaseVendorStreamImp<TA, TST, TSID> : BaseVendorPartImp, IBaseVendorStreamImp<TSID>
        where TA : class, IBaseDeviceAutorization<TSID>
        where TST : class, IBaseDeviceStream<TSID>
    {
        protected readonly TA _deviceAutorization;

        protected BaseVendorStreamImp(TA deviceAutorization)
        {
            _deviceAutorization = deviceAutorization;
        }

        /// <summary>
        /// Start the stream service.
        /// </summary>
        /// <param name="streamInfo">Core information about the device and stream.</param>
        /// <param name="streamObserver">An instance of the observer to be added to the stream observed service.</param>
        /// <param name="token">The instance of the class that supports cancel the task.</param>
        /// <returns>The result of starting the stream.</returns>
        public Task<StartStreamResult> StartStreamAsync(StartStreamInfo streamInfo, IStreamObserver streamObserver, CancellationToken token)
        {
            var startInfo = new StartSessionInfo(streamInfo.DeviceInfo, streamInfo.StreamInfo);

            // The continuation is skipped if the token is cancelled before it runs, so the
            // returned task is then cancelled and no stream manager is asked to start.
            return _deviceAutorization.StartAsync(startInfo, token)
                .ContinueWith(task => StartStreamInternal(task, streamObserver, token), token);
        }

        /// <summary>
        /// Start the stream service.
        /// </summary>
        /// <param name="streamInfo">Core information about the device and stream.</param>
        /// <param name="streamObserver">An instance of the observer to be added to the stream observed service.</param>
        /// <param name="token">The instance of the class that supports cancel the task.</param>
        /// <returns>The result of starting the stream.</returns>
        public StartStreamResult StartStream(StartStreamInfo streamInfo, IStreamObserver streamObserver, CancellationToken token)
        {
            var startInfo = new StartSessionInfo(streamInfo.DeviceInfo, streamInfo.StreamInfo);

            // The synchronous path wraps the session result in a task so that the same internal
            // routine serves both the synchronous and the asynchronous calls.
            var startTask = _deviceAutorization.Start(startInfo, token).InTask();

            return StartStreamInternal(startTask, streamObserver, token);
        }

        /// <summary>
        /// Stop the stream service.
        /// </summary>
        /// <param name="streamInfo">Core information about the device and stream.</param>
        /// <param name="streamObserver">An instance of the observer to be added to the stream observed service.</param>
        /// <param name="token">The instance of the class that supports cancel the task.</param>
        /// <returns>The result of stopping the stream.</returns>
        public Task<StopStreamResult> StopStreamAsync(StopStreamInfo streamInfo, IStreamObserver streamObserver, CancellationToken token)
        {
            var info = new SessionInfo(streamInfo.DeviceInfo, streamInfo.StreamInfo);

            // The third argument is passed as true here and in StopStream, unlike the session
            // lookups in GetCurrentStreamInformation and ReconnectStreamAsync.
            return _deviceAutorization.GetSessionAsync(info, token, true)
                .ContinueWith(task => StopStreamInternal(task, streamObserver, token), token);
        }

        /// <summary>
        /// Stop the stream service.
        /// </summary>
        /// <param name="streamInfo">Core information about the device and stream.</param>
        /// <param name="streamObserver">An instance of the observer to be added to the stream observed service.</param>
        /// <param name="token">The instance of the class that supports cancel the task.</param>
        /// <returns>The result of stopping the stream.</returns>
        public StopStreamResult StopStream(StopStreamInfo streamInfo, IStreamObserver streamObserver, CancellationToken token)
        {
            var info = new SessionInfo(streamInfo.DeviceInfo, streamInfo.StreamInfo);

            var stopTask = _deviceAutorization.GetSession(info, token, true).InTask();

            return StopStreamInternal(stopTask, streamObserver, token);
        }

        /// <summary>
        /// Get current stream information: frame rate, video encode mode, audio encode mode.
        /// </summary>
        /// <param name="streamInfo">Core information about the device and stream.</param>
        /// <param name="token">The instance of the class that supports cancel the task.</param>
        /// <returns>The result that returns current frame rate, video encode mode, audio encode mode.</returns>
        public Task<CurrentStreamResult> GetCurrentStreamInformation(CurrentStreamInfo streamInfo, CancellationToken token)
        {
            var startInfo = new StartSessionInfo(streamInfo.DeviceInfo, streamInfo.StreamInfo);

            // An existing session is reused when one is found; otherwise a new session is started
            // and the read happens in a continuation.
            var sessionResult = _deviceAutorization.GetSession(startInfo, token);
            if (sessionResult != null && sessionResult.ExecuteResult.IsSuccess)
            {
                var streamManager = IoCPluginCore.Instance.Get<TST>();
                var taskResult = streamManager.GetCurrentStreamInformation(sessionResult, token);
                var currentInfo = new CurrentStreamParameters(taskResult.VideoEncodeMode, taskResult.AudioEncodeMode, taskResult.FrameRate);
                var result = new CurrentStreamResult(streamInfo, currentInfo, taskResult.ExecuteResult);

                var sessionStopInfo = new StopSessionInfo(streamInfo.DeviceInfo, streamInfo.StreamInfo);
                // The session is stopped right after reading, so this call leaves no session open
                // for the stream, whichever branch was taken.
                _deviceAutorization.Stop(sessionStopInfo, CancellationToken.None);

                return result.InTask();
            }
            else
                return _deviceAutorization.StartAsync(startInfo, token).ContinueWith(task => ReadCurrentStreamInformation(task, token), token);
        }

        /// <summary>
        /// Reconnect to the stream.
        /// </summary>
        /// <param name="startStreamInfo">The objects that containts the stream information.</param>
        /// <param name="token">The token is used for cancellation request from Task Library.</param>
        /// <returns>True if the reconnection is success.</returns>
        public Task<bool> ReconnectStreamAsync(StartStreamInfo startStreamInfo, CancellationToken token)
        {
            var streamManager = IoCPluginCore.Instance.Get<TST>();

            var deviceInfo = startStreamInfo.DeviceInfo;
            var streamInfo = startStreamInfo.StreamInfo;

            var startInfo = new StartSessionInfo(startStreamInfo.DeviceInfo, startStreamInfo.StreamInfo);
            // Reconnection prefers the existing session and only starts a new one when none is
            // found, so a repeated call does not open a second session.
            var sessionResult = _deviceAutorization.GetSession(startInfo, token);
            if (sessionResult != null && sessionResult.ExecuteResult.IsSuccess)
                return streamManager.ReconnectStream(sessionResult, token).InTask();

            var startSessionInfo = new StartSessionInfo(deviceInfo, streamInfo);
            var taskSessionResult = _deviceAutorization.Start(startSessionInfo, token);
            return streamManager.ReconnectStream(taskSessionResult, token).InTask();
        }

        /// <summary>
        /// Dispose the stream.
        /// </summary>
        /// <param name="disposeInfo">Core information about the device and stream.</param>
        /// <param name="token">Cancellation token.</param>
        public Task<bool> DisposeStreamAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            var streamManager = IoCPluginCore.Instance.Get<TST>();
            return streamManager.DisposeStreamAsync(disposeInfo, token);
        }

        public Task<DisposeStreamResult> DisposeStreamAsync(DeviceInfo disposeInfo, StreamInfo streamInfo, CancellationToken token)
        {
            var streamManager = IoCPluginCore.Instance.Get<TST>();
            return streamManager.DisposeStreamAsync(disposeInfo, streamInfo, token);
        }

        public void AutoCloseSessionId(TSID sesionId)
        {
            var streamManager = IoCPluginCore.Instance.Get<TST>();
            streamManager.AutoCloseSessionId(sesionId);
        }

        public void ClearResources(System.TimeSpan topLimit)
        {
            var streamManager = IoCPluginCore.Instance.Get<TST>();
            streamManager.ClearResources(topLimit);
        }

        /// <summary>
        /// isAsync is never passed by the callers in this class, so only the synchronous start path
        /// below runs from here.
        /// </summary>
        private StartStreamResult StartStreamInternal(Task<ISessionStartResult<TSID>> sessionTask, IStreamObserver streamObserver, CancellationToken token, bool isAsync = false)
        {
            // Reading Result blocks until the session task ends and rethrows its fault wrapped in
            // an AggregateException, so a failed session start surfaces here.
            var sessionResult = sessionTask.Result;
            var deviceInfo = sessionResult.SessionKey.DeviceInfo;
            var streamInfo = sessionResult.SessionKey.StreamInfo;
            var connectionInfo = new StartStreamInfo(deviceInfo, streamInfo);

            var messageLogInfo = string.Format(PluginCoreResources.BaseVendorStreamImp_StartStreamAsync, deviceInfo, streamInfo);

            return ReadTemplateResult(messageLogInfo, sessionTask,
                    sessTask =>
                    {
                        var streamManager = IoCPluginCore.Instance.Get<TST>();

                        // In the asynchronous branch the start is not awaited, so the result
                        // carries only the session's outcome and not the stream's.
                        if (isAsync)
                        {
                            streamManager.StartAsync(sessTask, streamObserver, token);
                            return new StartStreamResult(connectionInfo, sessTask.ExecuteResult);
                        }

                        var taskStartStreamResult = streamManager.Start(sessTask, streamObserver, token);
                        // The session outcome is merged into the stream outcome so that the caller
                        // sees both in one result.
                        taskStartStreamResult.ExecuteResult.AddResult(sessTask.ExecuteResult);

                        return new StartStreamResult(connectionInfo, taskStartStreamResult.ExecuteResult);
                    },
                    (sessTask, errorResult) => new StartStreamResult(connectionInfo, errorResult),
                    token);
        }

        private StopStreamResult StopStreamInternal(Task<ISessionStartResult<TSID>> sessionTask, IStreamObserver streamObserver, CancellationToken token, bool isAsync = false)
        {
            var sessionResult = sessionTask.Result;
            var deviceInfo = sessionResult.SessionKey.DeviceInfo;
            var streamInfo = sessionResult.SessionKey.StreamInfo;
            var connectionInfo = new StopStreamInfo(deviceInfo, streamInfo);

            var messageLogInfo = string.Format(PluginCoreResources.BaseVendorStreamImp_StopStreamAsync, deviceInfo, streamInfo);

            return ReadTemplateResult(messageLogInfo, sessionTask,
                    sessTask =>
                    {
                        var streamManager = IoCPluginCore.Instance.Get<TST>();
                        var taskStopStreamResult = streamManager.StopAsync(sessTask, streamObserver, token);
                        // The session is released only after the stream stop finishes, so the
                        // session is never closed under a stream that is still stopping.
                        taskStopStreamResult.ContinueWith(taskStopStream =>
                            {
                                var autorizationImp = IoCPluginCore.Instance.Get<TA>();
                                var stopSessionInfo = new StopSessionInfo(deviceInfo, streamInfo);
                                // CancellationToken.None is used so that cancelling the caller's
                                // token cannot leave a session open after the stream stopped.
                                autorizationImp.StopAsync(stopSessionInfo, CancellationToken.None);
                            });
                        // The result returns before the stop completes and reports only the
                        // session lookup outcome.
                        return new StopStreamResult(connectionInfo, sessTask.ExecuteResult);
                    },
                    (sessTask, errorResult) => new StopStreamResult(connectionInfo, errorResult),
                    token);
        }

        private CurrentStreamResult ReadCurrentStreamInformation(Task<ISessionStartResult<TSID>> sessionTask, CancellationToken token)
        {
            var sessionResult = sessionTask.Result;
            var deviceInfo = sessionResult.SessionKey.DeviceInfo;
            var streamInfo = sessionResult.SessionKey.StreamInfo;
            var currentStreamInfo = new CurrentStreamInfo(deviceInfo, streamInfo);
            
            var messageLogInfo = string.Format(PluginCoreResources.BaseVendorStreamImp_CurrentStreamInformationAsync, deviceInfo, streamInfo);

            return ReadTemplateResult(messageLogInfo, sessionTask,
                    sessTask =>
                    {
                        var streamManager = IoCPluginCore.Instance.Get<TST>();
                        var taskStreamInfo = streamManager.GetCurrentStreamInformationAsync(sessTask, token);
                        // This blocks the continuation thread until the stream information has
                        // been read.
                        var taskResult = taskStreamInfo.Result;

                        var autorizationImp = IoCPluginCore.Instance.Get<TA>();
                        var sessionStopInfo = new StopSessionInfo(deviceInfo, streamInfo);
                        // The session is stopped with CancellationToken.None so it is always
                        // released even when the read was cancelled.
                        var resultSessionStop = autorizationImp.Stop(sessionStopInfo, CancellationToken.None);

                        taskResult.ExecuteResult.AddResult(sessTask.ExecuteResult);
                        taskResult.ExecuteResult.AddResult(resultSessionStop.ExecuteResult);

                        var currentInfo = new CurrentStreamParameters(taskResult.VideoEncodeMode, taskResult.AudioEncodeMode, taskResult.FrameRate);
                        return new CurrentStreamResult(currentStreamInfo, currentInfo, taskResult.ExecuteResult);
                    },
                    (sessTask, errorResult) => new CurrentStreamResult(currentStreamInfo, new CurrentStreamParameters(), errorResult), token);
        }

        public override void Dispose()
        {
        }
    }
}
