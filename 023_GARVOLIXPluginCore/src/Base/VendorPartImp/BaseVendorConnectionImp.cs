using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Connect;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// The base vendor connection imp.
    /// </summary>
    public abstract class BaseVendorConnectionImp<TA, TSA, TSID> : BaseVendorPartImp, IBaseVendorConnectionImp<TSID>
        where TA : class, IBaseDeviceAutorization<TSID> where TSA : class, IBaseDeviceAlarm<TSID>
    {
        #region Readonly & Static Fields

        /// <summary>
        ///     The device autorization.
        /// </summary>
        protected readonly TA _deviceAutorization;

        /// <summary>
        ///     The device alarm.
        /// </summary>
        protected readonly TSA _deviceAlarm;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseVendorConnectionImp{TA,TSA,TSID}"/> class.
        /// </summary>
        /// <param name="deviceAutorization">The device autorization.</param>
        /// <param name="deviceAlarm">The device alarm.</param>
        protected BaseVendorConnectionImp( TA deviceAutorization, TSA deviceAlarm)
        {
            // Both collaborators are kept as handed in by the container; this class never disposes
            // them, and its own Dispose does nothing.
            this._deviceAutorization = deviceAutorization;
            this._deviceAlarm = deviceAlarm;
        }

        #endregion

        #region Interface Implementations

        #region IVendorConnectionExport

        /// <summary>
        /// The connect to device async.
        /// </summary>
        /// <param name="connectInfo">
        /// The connect info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<ConnectToDeviceResult> ConnectToDeviceAsync(ConnectToDeviceInfo connectInfo, CancellationToken token)
        {
            // A null stream info asks the authorization layer for a device-level session, as
            // opposed to the stream session opened by ConnectToStream.
            var sessionInfo = new StartSessionInfo(connectInfo.DeviceInfo, null);
            // The continuation runs whether StartAsync succeeds, faults or is cancelled, because
            // ContinueWith has no continuation options here. If the token is cancelled first, the
            // continuation is skipped and the returned task ends cancelled.
            return _deviceAutorization.StartAsync(sessionInfo, token).ContinueWith(task => ConnectToDeviceInternal(task, token), token);
        }

        /// <summary>
        /// The connect to device.
        /// </summary>
        /// <param name="connectInfo">
        /// The connect info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="ConnectToDeviceResult"/>.
        /// </returns>
        public ConnectToDeviceResult ConnectToDevice(ConnectToDeviceInfo connectInfo, CancellationToken token)
        {
            var sessionInfo = new StartSessionInfo(connectInfo.DeviceInfo, null);
            // The synchronous path wraps the start result with InTask so that both paths share one
            // result reader.
            var sessionTask = _deviceAutorization.Start(sessionInfo, token);
            // Keep this in step with ConnectToDeviceAsync: the same session info and the same
            // reader give the same result shape.
            return ConnectToDeviceInternal(sessionTask.InTask(), token);
        }

        /// <summary>
        /// The connect to stream async.
        /// </summary>
        /// <param name="connectInfo">
        /// The connect info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<ConnectToStreamResult> ConnectToStreamAsync(ConnectToStreamInfo connectInfo, CancellationToken token)
        {
            // Passing the stream info keys the session by device and stream together, so stopping
            // it later needs the same pair.
            var sessionInfo = new StartSessionInfo(connectInfo.DeviceInfo, connectInfo.StreamInfo);
            return _deviceAutorization.StartAsync(sessionInfo, token).ContinueWith(task => ReadSessionStreamResult(task, token), token);
        }

        /// <summary>
        /// The connect to stream.
        /// </summary>
        /// <param name="connectInfo">
        /// The connect info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="ConnectToStreamResult"/>.
        /// </returns>
        public ConnectToStreamResult ConnectToStream(ConnectToStreamInfo connectInfo, CancellationToken token)
        {
            var sessionInfo = new StartSessionInfo(connectInfo.DeviceInfo, connectInfo.StreamInfo);
            var task = _deviceAutorization.Start(sessionInfo, token);
            return ReadSessionStreamResult(task.InTask(), token);
        }

        /// <summary>
        /// The disconnect from device async.
        /// </summary>
        /// <param name="disconnectInfo">
        /// The disconnect info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<DisconnectFromDeviceResult> DisconnectFromDeviceAsync(DisconnectFromDeviceInfo disconnectInfo, CancellationToken token)
        {
            // The stop info must match the key used at start (device plus null stream), otherwise
            // a different session is addressed.
            var stopInfo = new StopSessionInfo(disconnectInfo.DeviceInfo, null);
            return _deviceAutorization.StopAsync(stopInfo, token).ContinueWith(task => ReadDeviceDisconnectResult(task, token), token);
        }

        /// <summary>
        /// The disconnect from stream async.
        /// </summary>
        /// <param name="disconnectInfo">
        /// The disconnect info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<DisconnectFromStreamResult> DisconnectFromStreamAsync(DisconnectFromStreamInfo disconnectInfo, CancellationToken token)
        {
            var stopInfo = new StopSessionInfo(disconnectInfo.DeviceInfo, disconnectInfo.StreamInfo);
            return _deviceAutorization.StopAsync(stopInfo, token).ContinueWith(task => ReadStreamDisconnectResult(task, token), token);
        }

        #endregion

        #region IVendorDisconnectExport

        /// <summary>
        /// The close session async.
        /// </summary>
        /// <param name="disposeInfo">
        /// The dispose info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<bool> DisposeSessionAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            // This only forwards the call; what happens to an unknown or already released session
            // is decided by the authorization layer.
            return _deviceAutorization.DisposeSessionAsync(disposeInfo, token);
        }

        /// <summary>
        /// The close session async.
        /// </summary>
        /// <param name="deviceInfo">
        /// The device info.
        /// </param>
        /// <param name="streamInfo">
        /// The stream info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="Task{T}"/>.
        /// </returns>
        public System.Threading.Tasks.Task<bool> DisposeSessionAsync(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            return _deviceAutorization.DisposeSessionAsync(deviceInfo, streamInfo, token);
        }

        /// <summary>
        /// The close session.
        /// </summary>
        /// <param name="deviceInfo">
        /// The device info.
        /// </param>
        /// <param name="streamInfo">
        /// The stream info.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool DisposeSession(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            return _deviceAutorization.DisposeSession(deviceInfo, streamInfo, token);
        }

        /// <summary>
        /// The auto close session id.
        /// </summary>
        /// <param name="sesionId">
        /// The sesion id.
        /// </param>
        public void AutoCloseSessionId(TSID sesionId)
        {
            // This only forwards the call; the authorization layer owns the session lifetime and
            // the timing of the close.
            _deviceAutorization.AutoCloseSessionId(sesionId);
        }

        /// <summary>
        /// The clear resources.
        /// </summary>
        /// <param name="topLimit">
        /// The top limit.
        /// </param>
        public void ClearResources(TimeSpan topLimit)
        {
            // topLimit is passed on unchanged; which sessions count as idle past this limit is
            // decided by the authorization layer.
            _deviceAutorization.ClearResources(topLimit);
        }
        #endregion

        #endregion

        #region Helpers

        /// <summary>
        /// The connect to device internal.
        /// </summary>
        /// <param name="sessionTask">
        /// The session task.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="ConnectToDeviceResult"/>.
        /// </returns>
        private ConnectToDeviceResult ConnectToDeviceInternal(Task<ISessionStartResult<TSID>> sessionTask, CancellationToken token)
        {
            // Reading Result rethrows a faulted start as an AggregateException, and this happens
            // before ReadTemplateResult runs. A failed start therefore escapes this method instead
            // of becoming an error result.
            var startSession = sessionTask.Result;
            var deviceInfo = startSession.SessionKey.DeviceInfo;
            var autorizationInfo = startSession.SessionKey.DeviceInfo.AutorizationInfo;
            var connectionInfo = new ConnectToDeviceInfo(deviceInfo);
            // The task name is built from the session key returned by the start, not from the
            // caller's request, so the logs show the key that was actually used.
            var taskName = String.Format(PluginCoreResources.BaseVendorConnectionImp_ConnectToDeviceAsync, deviceInfo, autorizationInfo);

            // The success and failure lambdas capture startSession from the outer scope instead of
            // using sessTask. Both must build the result with the same vendor id and connection
            // info.
            return ReadTemplateResult(taskName, sessionTask,
                                        sessTask => new ConnectToDeviceResult(startSession.VendorId, connectionInfo, startSession.ExecuteResult),
                                        (sessTask, errorResult) => new ConnectToDeviceResult(startSession.VendorId, connectionInfo, errorResult), token);
        }

        /// <summary>
        /// The connect to stream internal.
        /// </summary>
        /// <param name="sessionTask">
        /// The session task.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="ConnectToStreamResult"/>.
        /// </returns>
        private ConnectToStreamResult ReadSessionStreamResult(Task<ISessionStartResult<TSID>> sessionTask, CancellationToken token)
        {
            var startSession = sessionTask.Result;
            var deviceInfo = startSession.SessionKey.DeviceInfo;
            var autorizationInfo = startSession.SessionKey.DeviceInfo.AutorizationInfo;
            var streamInfo = startSession.SessionKey.StreamInfo;
            var connectionInfo = new ConnectToStreamInfo(deviceInfo, streamInfo);
            // The format arguments come in the order stream, device, authorization, which differs
            // from the device format. The resource string's placeholders depend on this order.
            var taskName = String.Format(PluginCoreResources.BaseVendorConnectionImp_ConnectToStreamAsync, streamInfo, deviceInfo, autorizationInfo);

            // Unlike the device variant, these lambdas read the vendor id and the result from
            // sessTask.
            return ReadTemplateResult(taskName, sessionTask,
                                        sessTask => new ConnectToStreamResult(sessTask.VendorId, connectionInfo, sessTask.ExecuteResult),
                                        (sessTask, errorResult) => new ConnectToStreamResult(sessTask.VendorId, connectionInfo, errorResult), token);
        }

        /// <summary>
        /// The disconnect internal.
        /// </summary>
        /// <param name="sessionTask">
        /// The session task.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="DisconnectFromDeviceResult"/>.
        /// </returns>
        private DisconnectFromDeviceResult ReadDeviceDisconnectResult(Task<ISessionStopResult<TSID>> sessionTask, CancellationToken token)
        {
            // A faulted stop throws here on Result, the same way as on the connect path.
            var stopSession = sessionTask.Result;
            var deviceInfo = stopSession.SessionKey.DeviceInfo;
            var autorizationInfo = stopSession.SessionKey.DeviceInfo.AutorizationInfo;
            var disconnectInfo = new DisconnectFromDeviceInfo(deviceInfo);
            var taskName = String.Format(PluginCoreResources.BaseVendorConnectionImp_DisconnectFromDeviceAsync, deviceInfo, autorizationInfo);

            // Disconnect results carry no vendor id; only the disconnect info and the execute
            // result are passed on.
            return ReadTemplateResult(taskName, sessionTask,
                                        sessTask => new DisconnectFromDeviceResult(disconnectInfo, sessTask.ExecuteResult),
                                        (sessTask, errorResult) => new DisconnectFromDeviceResult(disconnectInfo, errorResult), token);
        }

        /// <summary>
        /// The disconnect internal.
        /// </summary>
        /// <param name="sessionTask">
        /// The session task.
        /// </param>
        /// <param name="token">
        /// The token.
        /// </param>
        /// <returns>
        /// The <see cref="DisconnectFromStreamResult"/>.
        /// </returns>
        private DisconnectFromStreamResult ReadStreamDisconnectResult(Task<ISessionStopResult<TSID>> sessionTask, CancellationToken token)
        {
            // The stream key from the stop result names the stream that was actually closed in
            // both the task name and the result.
            var stopSession = sessionTask.Result;
            var deviceInfo = stopSession.SessionKey.DeviceInfo;
            var autorizationInfo = stopSession.SessionKey.DeviceInfo.AutorizationInfo;
            var streamInfo = stopSession.SessionKey.StreamInfo;
            var disconnectInfo = new DisconnectFromStreamInfo(deviceInfo, streamInfo);
            var taskName = String.Format(PluginCoreResources.BaseVendorConnectionImp_DisconnectFromStreamAsync, streamInfo, deviceInfo, autorizationInfo);

            return ReadTemplateResult(taskName, sessionTask,
                                        sessTask => new DisconnectFromStreamResult(disconnectInfo, sessTask.ExecuteResult),
                                        (sessTask, errorResult) => new DisconnectFromStreamResult(disconnectInfo, errorResult), token);
        }
        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// The dispose.
        /// </summary>
        public override void Dispose()
        {
        }
        #endregion
    }
}
