/*
 * Puts one vendor-neutral front over seven vendor-specific parts: alarms, device search,
 * connection, settings, streams, device records and PTZ. Each part is fetched from IoCPluginCore
 * on every call instead of being held in a field. Most operations that talk to a device first run
 * a reachability ping through PingDeviceInternal on a worker thread. Only if the ping succeeds
 * does the request go on to the matching part; otherwise the caller gets a result of the expected
 * type that carries the ping failure. A static recurrent task started during initialization asks
 * the stream and connection parts to clear resources every CLEAR_RESOURCES_PERIOD seconds. Dispose
 * tears all parts down and stops that task.
 */
using NLog;
using System;

using System.Collections.Generic;

using System.Diagnostics;
using System.Timers;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Alarm;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Connect;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.PluginCore.Results.Ptz;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.PluginCore.Results.Streams;
using GARVOLIX.PluginCore.Info.Streams.Observers;


namespace GARVOLIX.PluginCore.Base
{
    /// <summary>
    /// Generic base for a vendor plugin: each type argument names the concrete part resolved from
    /// IoCPluginCore, and TSID is the session identifier type shared by the parts that track
    /// sessions.
    /// </summary>
    public abstract class BaseVendorImp<TDeviceAlarmImp, TDeviceSearchImp, TConnectionImp, TSettingsImp, TStreamImp,
            TDeviceRecordImp, TPtzImp, TSID> : IBaseVendorImp, IDisposable
        where TDeviceAlarmImp : class, IBaseVendorAlarmImp<TSID>
        where TDeviceSearchImp : class, IBaseVendorSearchDeviceImp
        where TConnectionImp : class, IBaseVendorConnectionImp<TSID>
        where TSettingsImp : class, IBaseVendorSettingsImp<TSID>
        where TStreamImp : class, IBaseVendorStreamImp<TSID>
        where TDeviceRecordImp : class, IBaseVendorDeviceRecordImp<TSID>
        where TPtzImp : class, IBaseVendorPtzImp
    {
        /// <summary>
        /// Static, so one logger serves every instance and every closed form of this generic class.
        /// </summary>
        protected static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Period in seconds of the resource-clearing task; the same value is also passed to the
        /// parts' ClearResources as a TimeSpan.
        /// </summary>
        public const int CLEAR_RESOURCES_PERIOD = 20;
       

        /// <summary>
        /// Set before initialization work starts, so a repeated call to Initialization returns at
        /// once.
        /// </summary>
        private volatile bool _isInitialization;

        /// <summary>
        /// A static field in a generic class exists once per set of type arguments, so all
        /// instances with the same vendor parts share one clearing task.
        /// </summary>
        internal static RecurrentTask _recurrentTask;

        /// <summary>
        /// Guards Dispose so that a second call does nothing.
        /// </summary>
        private volatile bool _isDisposed;
      

        /// <summary>
        /// Identifier of the concrete vendor, copied into connection results such as
        /// ConnectToDeviceResult.
        /// </summary>
        protected abstract int VendorId { get; }

        protected BaseVendorImp()
        {
            // Initialization calls the abstract InitializationInternal, so the derived override
            // runs before the derived constructor body and cannot rely on fields that body sets.
            Initialization();
        }

        /// <summary>
        /// Vendor-specific setup hook; it runs once, before the alarm part is initialized and
        /// before the clearing task is created.
        /// </summary>
        protected abstract void InitializationInternal();

        /// <summary>
        /// Idempotent setup: runs the vendor hook, initializes the alarm part, then starts the
        /// shared clearing task if none exists yet for these type arguments.
        /// </summary>
        public void Initialization()
        {
            if (_isInitialization) return;
            _isInitialization = true;

            InitializationInternal();

            // The alarm part is initialized eagerly here, while the other parts are only resolved
            // when an operation needs them.
            var alarmImp = IoCPluginCore.Instance.Get<TDeviceAlarmImp>();
            alarmImp.Initialization();

            // Only the first initialized instance with these type arguments creates the task;
            // later instances reuse it.
            if (_recurrentTask == null)
            {
                // Runs ClearResources every 20 seconds (CLEAR_RESOURCES_PERIOD); the task is named
                // for logging and started immediately after construction.
                _recurrentTask = new RecurrentTask(TimeSpan.FromSeconds(CLEAR_RESOURCES_PERIOD),
                    ClearResources, $"recurrent task clear resources", false);
                _recurrentTask.Start();
            }
        }
        

        #region IBaseVendorAlarmImp

        /// <summary>
        /// Pings the device first; alarm listening starts only when the device answered, otherwise
        /// the ping-failure result is returned as is.
        /// </summary>
        public Task<StartDeviceAlarmListenResult> StartDeviceAlarmListen(StartDeviceAlarmListenInfo startInfo,
            CancellationToken token)
        {
            // The ping runs on a thread-pool task; the continuation only runs if the token has not
            // been cancelled, otherwise the returned task ends as cancelled.
            return Task<StartDeviceAlarmListenResult>.Factory.StartNew(
                    () =>
                        this.PingDeviceInternal(startInfo.DeviceInfo,
                            (executed) => new StartDeviceAlarmListenResult(startInfo, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    // A failed ping short-circuits here, so the alarm part is never contacted for
                    // an unreachable device.
                    if (!executed.ExecuteResult.IsSuccess) return task.Result;

                    var deviceAlarmImp = IoCPluginCore.Instance.Get<TDeviceAlarmImp>();
                    // Blocks the continuation thread until the alarm part's own task completes, so
                    // the outer task finishes only after listening has started or failed.
                    return deviceAlarmImp.StartDeviceAlarmListen(startInfo, token).Result;
                }, token);

        }

        /// <summary>
        /// Stopping needs no ping and goes straight to the alarm part.
        /// </summary>
        public Task<StopDeviceAlarmListenResult> StopDeviceAlarmListen(StopDeviceAlarmListenInfo stopInfo,
            CancellationToken token)
        {
            var deviceAlarmImp = IoCPluginCore.Instance.Get<TDeviceAlarmImp>();
            return deviceAlarmImp.StopDeviceAlarmListen(stopInfo, token);
        }

        /// <summary>
        /// Registers callbacks for alarm events and alarm errors with the alarm part, without
        /// touching any device.
        /// </summary>
        public Task<SubscribeAlarmListenResult> SubscribeAlarmListen(Action<EventDeviceAlarm> alarmAction,
            Action<EventDeviceError> alarmError,
            CancellationToken token)
        {
            var deviceAlarmImp = IoCPluginCore.Instance.Get<TDeviceAlarmImp>();
            return deviceAlarmImp.SubscribeAlarmListen(alarmAction, alarmError, token);
        }

        #endregion IBaseVendorAlarmImp

        #region IBaseVendorSearchDeviceImp

        /// <summary>
        /// Device discovery is passed straight to the search part; findDeviceAction is invoked by
        /// that part for each device found within the timeout.
        /// </summary>
        public Task<StartDeviceSearchResult> StartDeviceSearchs(StartDeviceSearchInfo startInfo,
            Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, CancellationToken token)
        {
            var searchDeviceImp = IoCPluginCore.Instance.Get<TDeviceSearchImp>();
            return searchDeviceImp.StartDeviceSearchs(startInfo, findDeviceAction, timeout, token);
        }

        #endregion

        #region IBaseVendorConnectionImp
        /// <summary>
        /// Asynchronous connect: ping first, then let the connection part open the session.
        /// </summary>
        public Task<ConnectToDeviceResult> ConnectToDeviceAsync(ConnectToDeviceInfo connectInfo, CancellationToken token)
        {
            // VendorId is read once on the calling thread and captured by the result factory used
            // inside the worker task.
            var vendorId = this.VendorId;
            return Task<ConnectToDeviceResult>.Factory.StartNew(
                    () =>
                        this.PingDeviceInternal(connectInfo.DeviceInfo,
                            (executed) => new ConnectToDeviceResult(vendorId, connectInfo, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    // On ping failure, the returned ConnectToDeviceResult carries the vendor id,
                    // the request and the ping error.
                    if (!executed.ExecuteResult.IsSuccess) return task.Result;

                    var connectionImp = IoCPluginCore.Instance.Get<TConnectionImp>();
                    // Waits synchronously on the connection part's task inside the continuation,
                    // so the outer task carries its final result.
                    return connectionImp.ConnectToDeviceAsync(connectInfo, token).Result;
                }, token);
        }
        

        /// <summary>
        /// Synchronous counterpart of ConnectToDeviceAsync; it blocks the caller for the ping and
        /// for the connection.
        /// </summary>
        public ConnectToDeviceResult ConnectToDevice(ConnectToDeviceInfo connectInfo, CancellationToken token)
        {
            var vendorId = this.VendorId;
            // The result factory builds a ConnectToDeviceResult so the ping outcome already has
            // the return type.
            var checkPing = this.PingDeviceInternal(connectInfo.DeviceInfo,
                (executed) => new ConnectToDeviceResult(vendorId, connectInfo, executed));
            // Unreachable devices get a fresh result wrapping only the ping's execute result; the
            // connection part is not called.
            if (!checkPing.ExecuteResult.IsSuccess)
                return new ConnectToDeviceResult(vendorId, connectInfo, checkPing.ExecuteResult);

            var connectionImp = IoCPluginCore.Instance.Get<TConnectionImp>();
            return connectionImp.ConnectToDevice(connectInfo, token);
        }

        /// <summary>
        /// Same ping-then-delegate pattern as ConnectToDeviceAsync, but it opens a stream
        /// connection instead of a device session.
        /// </summary>
        public Task<ConnectToStreamResult> ConnectToStreamAsync(ConnectToStreamInfo connectInfo, CancellationToken token)
        {
            var vendorId = this.VendorId;
            return Task<ConnectToStreamResult>.Factory.StartNew(
                    () =>
                        this.PingDeviceInternal(connectInfo.DeviceInfo,
                            (executed) => new ConnectToStreamResult(vendorId, connectInfo, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess) return task.Result;

                    var connectionImp = IoCPluginCore.Instance.Get<TConnectionImp>();
                    return connectionImp.ConnectToStreamAsync(connectInfo, token).Result;
                }, token);
        }

        /// <summary>
        /// Disconnecting needs no ping and goes straight to the connection part.
        /// </summary>
        public Task<DisconnectFromDeviceResult> DisconnectFromDeviceAsync(DisconnectFromDeviceInfo disconnectInfo, CancellationToken token)
        {
            var connectionImp = IoCPluginCore.Instance.Get<TConnectionImp>();
            return connectionImp.DisconnectFromDeviceAsync(disconnectInfo, token);
        }

        /// <summary>
        /// Stream disconnection is passed straight to the connection part.
        /// </summary>
        public Task<DisconnectFromStreamResult> DisconnectFromStreamAsync(DisconnectFromStreamInfo disconnectInfo, CancellationToken token)
        {
            var connectionImp = IoCPluginCore.Instance.Get<TConnectionImp>();
            return connectionImp.DisconnectFromStreamAsync(disconnectInfo, token);
        }

        /// <summary>
        /// Rebuilds a device session: dispose every part's state for the device, ping, resolve the
        /// address, connect again, then send a disconnect for the device info built from the
        /// request before the address was resolved.
        /// </summary>
        public Task<bool> ReconnectDeviceAsync(ConnectToDeviceInfo reconnectInfo, CancellationToken token)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                var disposeInfo = new DisposeDeviceInfo(reconnectInfo.DeviceInfo);
                // Blocks until every part has released the device, so the new connection does not
                // overlap the old session.
                var disposeResult = DisposeDeviceAsync(disposeInfo, token).Result;

                // A direct ping here: if the device does not answer, the method returns a
                // completed false without trying to connect.
                var checkPing = new PingDeviceHelper();
                var pingResult = checkPing.Ping(reconnectInfo.DeviceInfo);
                if (!pingResult.IsEnabled)
                    return false.InTask();


                // Snapshot of the device description with its original Ip field; it is used for
                // the disconnect after the reconnect.
                var deviceInfo = new DeviceInfo(reconnectInfo.DeviceInfo.AutorizationInfo,
                    reconnectInfo.DeviceInfo.OnvifInfo,
                    reconnectInfo.DeviceInfo.Guid,
                    reconnectInfo.DeviceInfo.Ip,
                    reconnectInfo.DeviceInfo.Port,
                    reconnectInfo.DeviceInfo.DomainName,
                    reconnectInfo.DeviceInfo.SerialNumber,
                    reconnectInfo.DeviceInfo.IsRegistrator);
                // With a domain name, the first address from DNS resolution replaces the stored
                // IP; without one, the stored Ip is used unchanged.
                var ipAddress = reconnectInfo.DeviceInfo.DomainName != null
                    ? Dns.GetHostEntry(reconnectInfo.DeviceInfo.DomainName).AddressList[0].ToString()
                    : reconnectInfo.DeviceInfo.Ip;
                // The connect request is rebuilt so that its Ip holds the resolved address, while
                // every other device field is copied from the original request.
                reconnectInfo = new ConnectToDeviceInfo(new DeviceInfo(reconnectInfo.DeviceInfo.AutorizationInfo,
                    reconnectInfo.DeviceInfo.OnvifInfo,
                    reconnectInfo.DeviceInfo.Guid,
                    ipAddress,
                    reconnectInfo.DeviceInfo.Port,
                    reconnectInfo.DeviceInfo.DomainName,
                    reconnectInfo.DeviceInfo.SerialNumber,
                    reconnectInfo.DeviceInfo.IsRegistrator));
                // Blocks on the full ping-then-connect path of ConnectToDeviceAsync, so the device
                // is pinged a second time here.
                var reconnect = ConnectToDeviceAsync(reconnectInfo, token).Result;
                // The returned task is not awaited, so the reconnect result does not depend on how
                // this disconnect ends.
                this.DisconnectFromDeviceAsync(new DisconnectFromDeviceInfo(deviceInfo), token);

                // Success is taken only from the connect result and wrapped in a completed task
                // through InTask.
                return reconnect.ExecuteResult.IsSuccess.InTask();
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        /// <summary>
        /// Asks the stream part to reconnect each stream listed in the request, building a
        /// StartStreamInfo per stream from the shared device info.
        /// </summary>
        public Task<bool> ReconnectStreamAsync(ReconnectToStreamInfo reconnectInfo, CancellationToken token)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                var observerImp = IoCPluginCore.Instance.Get<TStreamImp>();

                foreach (var streamInfo in reconnectInfo.StreamInfos)
                {
                    var stremResult = new StartStreamInfo(reconnectInfo.DeviceInfo, streamInfo);
                    // The per-stream reconnect tasks are not awaited, so the loop only starts
                    // them.
                    observerImp.ReconnectStreamAsync(stremResult, token);
                }

                // Always reports true once every stream reconnect has been started; failures in
                // the started tasks do not change this value.
                return true.InTask();
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        #endregion IBaseVendorConnectionImp

        #region IBaseVendorSettingsImp

        /// <summary>
        /// Reads device information through the settings part after a successful ping; on ping
        /// failure the result carries no information object.
        /// </summary>
        public Task<DeviceInformationResult> GetDeviceInformationAsync(DeviceInformationInfo informationInfo, CancellationToken token)
        {
            // The ping-failure result is built with a null information payload, so callers must
            // check the execute result before reading it.
            return Task<DeviceInformationResult>.Factory.StartNew(() =>
                     this.PingDeviceInternal(informationInfo.DeviceInfo, (executed) => new DeviceInformationResult(informationInfo, null, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess)
                        return task.Result;

                    var settingsImp = IoCPluginCore.Instance.Get<TSettingsImp>();
                    return settingsImp.GetDeviceInformationAsync(informationInfo, token).Result;
                }, token);
        }

        #endregion IBaseVendorSettingsImp

        #region IBaseVendorSessionImp
        /// <summary>
        /// Releases every part's state for one device on a worker thread and reports the elapsed
        /// time and any error in one DisposeDeviceResult.
        /// </summary>
        public Task<DisposeDeviceResult> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            return Task<DisposeDeviceResult>.Factory.StartNew(() =>
            {
                var stopWatch = new Stopwatch();
                stopWatch.Start();
                try
                {
                    // Each part is waited on before the next starts, so the parts release the
                    // device one at a time in this order.
                    var deviceAlarmImp = IoCPluginCore.Instance.Get<TDeviceAlarmImp>();
                    deviceAlarmImp.DisposeDeviceAsync(disposeInfo, token).Wait();

                    var settingsImp = IoCPluginCore.Instance.Get<TSettingsImp>();
                    settingsImp.DisposeDeviceAsync(disposeInfo, token).Wait();

                    var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
                    streamImp.DisposeStreamAsync(disposeInfo, token).Wait();

                    // The connection part releases the session last, after the alarm, settings and
                    // stream parts have released their device state.
                    var connectImp = IoCPluginCore.Instance.Get<TConnectionImp>();
                    connectImp.DisposeSessionAsync(disposeInfo, token).Wait();

                    var executeInfo = new TaskExecuteResult(stopWatch.Elapsed);
                    return new DisposeDeviceResult(disposeInfo.DeviceInfo, executeInfo);
                }
                catch (Exception e)
                {
                    // Any exception from a part is logged and turned into a failed result, so the
                    // returned task completes normally instead of faulting.
                    _logger.Error(e.Message);
                    _logger.Error(e.StackTrace);
                    // The error result carries the time spent up to the failure together with the
                    // exception message.
                    var executeInfo = new TaskExecuteResult(stopWatch.Elapsed, e.Message);
                    return new DisposeDeviceResult(disposeInfo.DeviceInfo, executeInfo);
                }
                finally
                {
                    stopWatch.Stop();
                }
            }, token);
        }
        #endregion IBaseVendorSessionImp


        #region IBaseVendorStreamImp
        /// <summary>
        /// Starts a stream through the stream part after a successful ping; streamObserver is
        /// handed over unchanged.
        /// </summary>
        public Task<StartStreamResult> StartStreamAsync(StartStreamInfo streamInfo, IStreamObserver streamObserver, CancellationToken token)
        {


            return Task<StartStreamResult>.Factory.StartNew(() =>
                     this.PingDeviceInternal(streamInfo.DeviceInfo, (executed) => new StartStreamResult(streamInfo, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess) return task.Result;

                    var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
                    return streamImp.StartStreamAsync(streamInfo, streamObserver, token).Result;
                }, token);
        }

        /// <summary>
        /// Blocking counterpart of StartStreamAsync; an unreachable device yields a
        /// StartStreamResult holding only the ping error.
        /// </summary>
        public StartStreamResult StartStream(StartStreamInfo streamInfo, IStreamObserver streamObserver, CancellationToken token)
        {
            var ping = this.PingDeviceInternal(streamInfo.DeviceInfo, (executed) => new StartStreamResult(streamInfo, executed));
            if (!ping.ExecuteResult.IsSuccess) return new StartStreamResult(streamInfo, ping.ExecuteResult);

            var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
            return streamImp.StartStream(streamInfo, streamObserver, token);
        }

        /// <summary>
        /// Stopping a stream skips the ping and goes straight to the stream part.
        /// </summary>
        public Task<StopStreamResult> StopStreamAsync(StopStreamInfo streamInfo, IStreamObserver streamObserver, CancellationToken token)
        {
            var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
            return streamImp.StopStreamAsync(streamInfo, streamObserver, token);

        }

        /// <summary>
        /// Blocking stop, passed straight to the stream part.
        /// </summary>
        public StopStreamResult StopStream(StopStreamInfo streamInfo, IStreamObserver streamObserver, CancellationToken token)
        {
            var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
            return streamImp.StopStream(streamInfo, streamObserver, token);

        }

        /// <summary>
        /// Reads the current stream parameters after a ping; on ping failure the result holds empty
        /// CurrentStreamParameters instead of null.
        /// </summary>
        public Task<CurrentStreamResult> GetCurrentStreamInformation(CurrentStreamInfo streamInfo, CancellationToken token)
        {
            return Task<CurrentStreamResult>.Factory.StartNew(() =>
                    this.PingDeviceInternal(streamInfo.DeviceInfo, (executed) => new CurrentStreamResult(streamInfo, new CurrentStreamParameters(), executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess)
                        return task.Result;

                    var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
                    return streamImp.GetCurrentStreamInformation(streamInfo, token).Result;
                }, token);
        }
        #endregion __________________________________________________

        #region IBaseVendorPtzImp
        /// <summary>
        /// PTZ capabilities are read through the settings part, not the PTZ part, after a
        /// successful ping; on ping failure the information payload is null.
        /// </summary>
        public Task<PtzInformationResult> GetPtzInformationAsync(PtzInformationInfo ptzInfo, CancellationToken token)
        {
            return Task<PtzInformationResult>.Factory.StartNew(() =>
                    this.PingDeviceInternal(ptzInfo.DeviceInfo, (executed) => new PtzInformationResult(ptzInfo, null, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess) return task.Result;
                    var settingsImp = IoCPluginCore.Instance.Get<TSettingsImp>();
                    return settingsImp.GetPtzInformation(ptzInfo, token).Result;
                }, token);
        }
        /// <summary>
        /// The PTZ setters from here on skip the ping and go straight to the PTZ part.
        /// </summary>
        public Task<PtzPresetResult> SetPtzPresetAsync(PtzPresetInfo ptzInfo, CancellationToken token)
        {
            var ptzImp = IoCPluginCore.Instance.Get<TPtzImp>();
            return ptzImp.SetPtzPresetAsync(ptzInfo, token);
        }

        public Task<PtzTourResult> SetPtzTourAsync(PtzTourInfo ptzInfo, CancellationToken token)
        {
            var ptzImp = IoCPluginCore.Instance.Get<TPtzImp>();
            return ptzImp.SetPtzTourAsync(ptzInfo, token);
        }

        public Task<PtzLineScanResult> SetPtzLineScanAsync(PtzLineScanInfo ptzInfo, CancellationToken token)
        {
            var ptzImp = IoCPluginCore.Instance.Get<TPtzImp>();
            return ptzImp.SetPtzLineScanAsync(ptzInfo, token);
        }

        public Task<PtzMoveOperationResult> SetMoveOperationAsync(PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            var ptzImp = IoCPluginCore.Instance.Get<TPtzImp>();
            return ptzImp.SetMoveOperationAsync(ptzInfo, token);
        }

        /// <summary>
        /// Blocking form of SetMoveOperationAsync, also passed straight to the PTZ part.
        /// </summary>
        public PtzMoveOperationResult SetMoveOperation(PtzMoveOperationInfo ptzInfo, CancellationToken token)
        {
            var ptzImp = IoCPluginCore.Instance.Get<TPtzImp>();
            return ptzImp.SetMoveOperation(ptzInfo, token);
        }

        public Task<PtzSpeedResult> SetPtzSpeedAsync(PtzSpeedInfo ptzInfo, CancellationToken token)
        {
            var ptzImp = IoCPluginCore.Instance.Get<TPtzImp>();
            return ptzImp.SetPtzSpeedAsync(ptzInfo, token);
        }
        #endregion __________________________________________________


        #region BaseRtspVendorImp
        /// <summary>
        /// Asks the settings part for the RTSP link of a stream, without a ping.
        /// </summary>
        public Task<RtspInformationResult> GetRtspStreamLink(RtspInformationInfo rtspInformationInfo, CancellationToken token)
        {
            var settingsImp = IoCPluginCore.Instance.Get<TSettingsImp>();
            return settingsImp.GetStreamRtspLinkAsync(rtspInformationInfo, token);
        }
        #endregion


        #region IBaseVendorSettingsImp
        /// <summary>
        /// On ping failure the result holds an empty settings dictionary, so callers get an empty
        /// set rather than null.
        /// </summary>
        public Task<SettingsInformationResult> GetSettingsIformationAsync(SettingsInformationInfo settingsInfo, CancellationToken token)
        {
            return Task<SettingsInformationResult>.Factory.StartNew(() =>
                   this.PingDeviceInternal(settingsInfo.DeviceInfo,
                       (executed) => new SettingsInformationResult(settingsInfo,
                           new SettingsInitializationResult(new Dictionary<string, string>()),
                           executed)), token)
               .ContinueWith(task =>
               {
                   var executed = task.Result;
                   if (!executed.ExecuteResult.IsSuccess)
                       return task.Result;

                   var settingsImp = IoCPluginCore.Instance.Get<TSettingsImp>();
                   return settingsImp.GetSettingsIformationAsync(settingsInfo, token).Result;
               }, token);
        }

        /// <summary>
        /// On ping failure the result holds an empty list of per-setting outcomes, and the settings
        /// part is not called.
        /// </summary>
        public Task<SetSettingsInformationResult> SetSettingsIformationAsync(SetSettingsInformationInfo enodingSetSettingsInfo, CancellationToken token)
        {
            return Task<SetSettingsInformationResult>.Factory.StartNew(() =>
                   this.PingDeviceInternal(enodingSetSettingsInfo.DeviceInfo,
                       (executed) => new SetSettingsInformationResult(enodingSetSettingsInfo,
                           new SetSettingsInitializationResult(new List<SetSettingsResult>()),
                           executed)), token)
            .ContinueWith(task =>
            {
                var executed = task.Result;
                if (!executed.ExecuteResult.IsSuccess)
                    return task.Result;

                var settingsImp = IoCPluginCore.Instance.Get<TSettingsImp>();
                return settingsImp.SetSettingsIformationAsync(enodingSetSettingsInfo, token).Result;
            }, token);
        }

        #endregion IBaseVendorSettingsImp


        #region Device Records

        /// <summary>
        /// Searches recordings on the device after a ping; an unreachable device yields an empty
        /// file list along with the error.
        /// </summary>
        public Task<FindRecordResult> FindDeviceRecordsAsync(FindRecordInfo findRecordInfo, CancellationToken token)
        {
            return Task<FindRecordResult>.Factory.StartNew(() =>
                this.PingDeviceInternal(findRecordInfo.DeviceInfo,
                    (executed) => new FindRecordResult(findRecordInfo, new List<DeviceRecordFile>(), executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess)
                        return task.Result;

                    var deviceRecourdImp = IoCPluginCore.Instance.Get<TDeviceRecordImp>();
                    return deviceRecourdImp.FindDeviceRecordsAsync(findRecordInfo, token).Result;
                }, token);
        }

        /// <summary>
        /// Starts exporting a recording after a ping; streamObserver is passed unchanged to the
        /// record part.
        /// </summary>
        public Task<StartDeviceExportRecordResult> DeviceRecordExportStartAsync(StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationToken token)
        {
            return Task<StartDeviceExportRecordResult>.Factory.StartNew(() =>
                this.PingDeviceInternal(downloadedInfo.DeviceInfo,
                    (executed) => new StartDeviceExportRecordResult(downloadedInfo, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess)
                        return task.Result;

                    var deviceRecourdImp = IoCPluginCore.Instance.Get<TDeviceRecordImp>();
                    return deviceRecourdImp.DeviceExportRecordStartAsync(downloadedInfo, streamObserver, token).Result;
                }, token);
        }

        /// <summary>
        /// Repacking works on data already exported, so it goes to the record part without a ping.
        /// </summary>
        public Task<RecordRePackResult> DeviceRePackRecordAsync(DeviceRecordExporterInfo exporterInfo, CancellationToken token)
        {
            var deviceRecourdImp = IoCPluginCore.Instance.Get<TDeviceRecordImp>();
            return deviceRecourdImp.RecordRePackRecordAsync(exporterInfo, token);
        }

        /// <summary>
        /// Starts online playback of a recording after a ping, feeding the given observer through
        /// the record part.
        /// </summary>
        public Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(StartDeviceOnlineRecordInfo onlineInfo, IOnlineRecordStreamObserver streamObserver, CancellationToken token)
        {
            return Task<StartDeviceOnlineRecordResult>.Factory.StartNew(() =>
                    this.PingDeviceInternal(onlineInfo.DeviceInfo,
                        (executed) => new StartDeviceOnlineRecordResult(onlineInfo, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess)
                        return task.Result;

                    var deviceRecourdImp = IoCPluginCore.Instance.Get<TDeviceRecordImp>();
                    return deviceRecourdImp.DeviceOnlineRecordAsync(onlineInfo, streamObserver, token).Result;
                }, token);
        }

        /// <summary>
        /// Even stopping online playback pings first, so an unreachable device gets a failure
        /// result and the record part is not asked to stop.
        /// </summary>
        public Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token)
        {
            return Task<StopDeviceOnlineRecordResult>.Factory.StartNew(() =>
                    this.PingDeviceInternal(stopInfo.DeviceInfo,
                        (executed) => new StopDeviceOnlineRecordResult(stopInfo, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess)
                        return task.Result;

                    var deviceRecourdImp = IoCPluginCore.Instance.Get<TDeviceRecordImp>();
                    return deviceRecourdImp.DeviceOnlineRecordStopAsync(stopInfo, token).Result;
                }, token);
        }

        /// <summary>
        /// Changes online playback speed through the record part after a successful ping.
        /// </summary>
        public Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token)
        {
            return Task<SpeedDeviceOnlineRecordResult>.Factory.StartNew(() =>
                    this.PingDeviceInternal(speedInfo.DeviceInfo,
                        (executed) => new SpeedDeviceOnlineRecordResult(speedInfo, executed)), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess)
                        return task.Result;

                    var deviceRecourdImp = IoCPluginCore.Instance.Get<TDeviceRecordImp>();
                    return deviceRecourdImp.DeviceOnlineRecordSpeedAsync(speedInfo, token).Result;
                }, token);
        }
        #endregion Device Records

        /// <summary>
        /// Tells the alarm, settings, stream and connection parts, in that order, to close what
        /// they hold for the session; the search, PTZ and record parts are not told.
        /// </summary>
        protected virtual void AutoCloseSessionId(TSID sesionId)
        {
            // A failure in one part stops the remaining parts from being told, and the exception
            // is only logged, never passed on.
            try
            {
                var alarmImp = IoCPluginCore.Instance.Get<TDeviceAlarmImp>();
                alarmImp.AutoCloseSessionId(sesionId);
                var settingsImp = IoCPluginCore.Instance.Get<TSettingsImp>();
                settingsImp.AutoCloseSessionId(sesionId);
                var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
                streamImp.AutoCloseSessionId(sesionId);
                var connectImp = IoCPluginCore.Instance.Get<TConnectionImp>();
                connectImp.AutoCloseSessionId(sesionId);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                _logger.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Generic form of the ping-then-run pattern: pingFunc shapes the ping outcome into
        /// TResult, and executeAction runs only when the ping succeeded.
        /// </summary>
        private Task<TResult> PingDeviceTemplate<TResult>(DeviceInfo deviceInfo, 
            CancellationToken token,
            Func<TaskExecuteResult, TResult> pingFunc, 
            Func<Task<TResult>>  executeAction) where TResult : BaseInformationResult
        {
            return Task<TResult>.Factory.StartNew(() => this.PingDeviceInternal(deviceInfo, pingFunc), token)
                .ContinueWith(task =>
                {
                    var executed = task.Result;
                    if (!executed.ExecuteResult.IsSuccess)
                        return task.Result;

                    // Waits on the task returned by executeAction, so the outer task completes
                    // with that task's result.
                    return executeAction.Invoke().Result;
                }, token);
        }

        /// <summary>
        /// Pings the device and always returns a TResult made by pingFunc, failed or successful, so
        /// callers branch on ExecuteResult.IsSuccess instead of catching exceptions.
        /// </summary>
        private TResult PingDeviceInternal<TResult>(DeviceInfo deviceInfo, Func<TaskExecuteResult, TResult> pingFunc) where TResult : BaseInformationResult
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                var checkPing = new PingDeviceHelper();
                // The device counts as unreachable when the ping result's IsEnabled is false.
                var pingResult = checkPing.Ping(deviceInfo);
                if (!pingResult.IsEnabled)
                {
                    // The failure message formats the device info into the resource text, and the
                    // elapsed time recorded covers the ping itself.
                    var message = String.Format(PluginCoreResources.SessionAutorization_NotPing, deviceInfo);
                    var execute = new TaskExecuteResult(stopWatch.Elapsed, message);
                    return pingFunc.Invoke(execute);
                }

                // A TaskExecuteResult built without a message marks success, and its elapsed time
                // is the ping duration.
                var executed = new TaskExecuteResult(stopWatch.Elapsed);
                return pingFunc.Invoke(executed);
            }
            finally
            {
                stopWatch.Stop();
            }
        }


        /// <summary>
        /// Очистка ресурсов
        /// </summary>
        private void ClearResources()
        {
            // Runs on the recurrent task every CLEAR_RESOURCES_PERIOD seconds and hands that same
            // span to the stream part and then to the connection part.
            var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
            streamImp.ClearResources(TimeSpan.FromSeconds(CLEAR_RESOURCES_PERIOD));
            var connectImp = IoCPluginCore.Instance.Get<TConnectionImp>();
            connectImp.ClearResources(TimeSpan.FromSeconds(CLEAR_RESOURCES_PERIOD));
          
        }



        /// <summary>
        /// Disposes every part once, stops and drops the shared clearing task, then runs the
        /// vendor-specific cleanup.
        /// </summary>
        public void Dispose()
        {
            // A second call returns at once because the flag is set before any part is disposed.
            if (this._isDisposed) return;
            _isDisposed = true;

            // Parts are disposed in a fixed order, and the connection part goes last, after every
            // part that works over its sessions.
            var deviceAlarmImp = IoCPluginCore.Instance.Get<TDeviceAlarmImp>();
            deviceAlarmImp.Dispose();
            var deviceSearchImp = IoCPluginCore.Instance.Get<TDeviceSearchImp>();
            deviceSearchImp.Dispose();
            var ptzImp = IoCPluginCore.Instance.Get<TPtzImp>();
            ptzImp.Dispose();
            var deviceRecordImp = IoCPluginCore.Instance.Get<TDeviceRecordImp>();
            deviceRecordImp.Dispose();
            var streamImp = IoCPluginCore.Instance.Get<TStreamImp>();
            streamImp.Dispose();
            var settingsImp = IoCPluginCore.Instance.Get<TSettingsImp>();
            settingsImp.Dispose();
            var connectImp = IoCPluginCore.Instance.Get<TConnectionImp>();
            connectImp.Dispose();

            // Nulling the static field lets the next Initialization for these type arguments
            // create a new clearing task.
            _recurrentTask.Stop();
            _recurrentTask = null;
            // Vendor cleanup runs only after every part is disposed and the clearing task is
            // stopped.
            DisposeInternal();
        }

        /// <summary>
        /// Vendor-specific teardown hook, called once, at the end of Dispose.
        /// </summary>
        protected abstract void DisposeInternal();
    }
}
