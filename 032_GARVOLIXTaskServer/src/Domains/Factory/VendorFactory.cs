/*
 * Dispatches device operations from the task server to vendor plug-ins, each of which may live in
 * its own application domain. A single-vendor call looks up the worker for the vendor id, gets a
 * cross-domain cancel token from CreateToken, and runs the plug-in method through Run or a Tracked
 * overload. The token's source stays in the shared _sources list until the call ends, so Dispose
 * can cancel whatever is still running. Search and alarm subscription fan out to several plug-ins
 * at once, wrap each in Each so that one failure does not sink the others, and merge the outcomes
 * with Combine; a connect may try several plug-ins one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Domains;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info.Alarm;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Info.Ptz;
using GARVOLIX.PluginCore.Info.Settings;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.PluginCore.Info.Streams.Observers;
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
using GARVOLIX.TaskServer.Domains.Helpers;
using GARVOLIX.TaskServer.Domains.Plugins;

namespace GARVOLIX.TaskServer.Domains.Factory
{
    /// <summary>
    /// Routes each call to the plug-in of the vendor it names (vendor id = PluginCore's Vendor),
    /// running task-returning calls inside the plug-in's domain through CrossDomainTask.
    /// </summary>
    public class VendorFactory : IVendorFactory
    {
        /// <summary>
        /// Sources of calls still running: CreateToken adds them, the release action removes them
        /// and Dispose cancels them. Access is guarded by locking the list itself, because calls
        /// start and finish on different threads.
        /// </summary>
        private readonly List<CancellationTokenSource> _sources = new List<CancellationTokenSource>();

        /// <summary>
        /// Renews the lease (10 s, see CrossDomainCancelToken) of each running call's token.
        /// </summary>
        private readonly ClientSponsor _sponsor = new ClientSponsor();

        /// <summary>
        /// The int is cast straight to Vendor; ConnectToDeviceAsync treats a null worker as an
        /// unknown vendor.
        /// </summary>
        private static PluginWorkerBase GetWorker(int vendorId)
        {
            return PluginsManager.GetWorker((Vendor)vendorId);
        }

        /// <summary>
        /// A cross-domain token cancelled with the caller's source (which may be null) or once the
        /// timeout, if given, runs out, until release is called. It is made in the plug-in's domain,
        /// where its Token is read (a CancellationToken can't cross domains), and here only when
        /// plug-ins share the server's domain.
        /// </summary>
        private CrossDomainCancelToken CreateToken(PluginWorkerBase worker, CancellationTokenSource tokenSource, TimeSpan? timeout, out Action release)
        {
            var domain = worker.Domain;
            var type = typeof(CrossDomainCancelToken);
            // A null domain means the plug-in runs in the server's own domain, so the token is
            // created here; otherwise it is created in the plug-in's domain and this side holds a
            // proxy to it.
            var crossToken = domain == null ? new CrossDomainCancelToken() : (CrossDomainCancelToken)domain.CreateInstanceAndUnwrap(type.Assembly.FullName, type.FullName);
            // Registered with the sponsor so the remote token's lease is renewed for as long as
            // the call runs.
            _sponsor.Register(crossToken);
            // Each call gets its own source, so a timeout set here never cancels the caller's
            // source; with no caller source, only the timeout or Dispose can cancel it.
            var source = tokenSource != null ? tokenSource.Token.NewTokenSource() : new CancellationTokenSource();
            if (timeout.HasValue)
            {
                // Example: a 30-second timeout cancels the source after 30 s, and through the
                // registration below that cancels the cross-domain token.
                source.CancelAfter(timeout.Value);
            }
            // If the source is already cancelled, Register runs Cancel at once, so the token
            // starts out cancelled.
            var registration = source.Token.Register(crossToken.Cancel);
            lock (_sources)
            {
                // Added before the call starts, so a Dispose that races with the call still
                // reaches it.
                _sources.Add(source);
            }
            // Once the call ends, a late cancel no longer reaches the token, whose lease then runs out.
            release = () =>
            {
                registration.Dispose();
                _sponsor.Unregister(crossToken);
                lock (_sources)
                {
                    _sources.Remove(source);
                }
            };
            return crossToken;
        }

        private Task<T> Run<T, TInput>(int vendorId, Func<IPluginManager, Func<TInput, CrossDomainCancelToken, Task<T>>> method, TInput info, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            var worker = GetWorker(vendorId);
            // method picks the plug-in manager's method for this input type, for example m =>
            // m.StartDeviceAlarmListen; an unknown vendor leaves worker null, which throws
            // synchronously inside Tracked instead of returning a faulted task.
            return Tracked(worker, tokenSource, timeout, token => worker.Domain.RunTask<T, TInput>(method(worker.PluginManager), info, token));
        }

        /// <summary>
        /// Runs the call with a fresh token, kept for Dispose until the call ends.
        /// </summary>
        private Task<T> Tracked<T>(PluginWorkerBase worker, CancellationTokenSource tokenSource, TimeSpan? timeout, Func<CrossDomainCancelToken, Task<T>> call)
        {
            Action release;
            var token = CreateToken(worker, tokenSource, timeout, out release);
            // The call is started first, and release is then tied to the end of its task, whatever
            // the outcome.
            var task = call(token);
            // The continuation runs on success, fault or cancellation; the original task is
            // returned, so callers see its own result or exception and do not wait for release.
            task.ContinueWith(t => release());
            return task;
        }

        private T Tracked<T>(PluginWorkerBase worker, CancellationTokenSource tokenSource, TimeSpan? timeout, Func<CrossDomainCancelToken, T> call)
        {
            Action release;
            var token = CreateToken(worker, tokenSource, timeout, out release);
            try
            {
                // Synchronous calls release the token in finally, so it is freed even when the
                // plug-in throws.
                return call(token);
            }
            finally
            {
                release();
            }
        }

        private static TaskExecuteResult Combine(IEnumerable<BaseInformationResult> results)
        {
            // The first result's ExecuteResult becomes the accumulator and the rest are added into
            // it, so that object is changed. Example: results A, B and C give A's ExecuteResult
            // holding B and C. An empty sequence gives null.
            TaskExecuteResult combined = null;
            foreach (var result in results)
            {
                if (combined == null)
                {
                    combined = result.ExecuteResult;
                }
                else
                {
                    combined.AddResult(result.ExecuteResult);
                }
            }
            return combined;
        }

        /// <summary>
        /// One plug-in's part of a call made to every plug-in: a plug-in that fails to load or to
        /// start (its SDK missing) answers a failed result, so the plug-ins after it still run.
        /// </summary>
        private static async Task<T> Each<T>(Func<Task<T>> start, Func<TaskExecuteResult, T> failed)
        {
            try
            {
                // Awaited here so that a synchronous throw from start and a faulted or cancelled
                // task both end up in the catch.
                return await start();
            }
            catch (Exception e)
            {
                // The failure gets zero duration and the exception message, and the failed
                // delegate wraps it in the result type the caller expects.
                return failed(new TaskExecuteResult(TimeSpan.Zero, e.Message));
            }
        }

        public async Task<StartDeviceSearchResult> StartDeviceSearch(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, TimeSpan timeout, bool isUseSdkProtocol, bool isUseOnvifProtocol, CancellationTokenSource tokenSource)
        {
            // Onvif takes part only when isUseOnvifProtocol is set, and every other vendor only
            // when isUseSdkProtocol is set. Example: SDK on and ONVIF off searches every vendor
            // except Onvif; both off searches none, and Combine then yields null.
            var vendors = ((Vendor[])Enum.GetValues(typeof(Vendor)))
                .Where(vendor => vendor == Vendor.Onvif ? isUseOnvifProtocol : isUseSdkProtocol);
            var searches = new List<Task<StartDeviceSearchResult>>();
            foreach (var vendor in vendors)
            {
                var worker = PluginsManager.GetWorker(vendor);
                // All searches start at once, each with its own tracked token and no token
                // timeout; the timeout argument and findDeviceAction are handed to every plug-in.
                searches.Add(Each(() => Tracked(worker, tokenSource, null, token => worker.Domain.RunTask<StartDeviceSearchResult, StartDeviceSearchInfo>(worker.PluginManager.StartDeviceSearchs, startInfo, findDeviceAction, timeout, token)),
                    result => new StartDeviceSearchResult(startInfo, result)));
            }
            // WhenAll cannot fault here because Each turns every failure into a result, and the
            // results keep the vendor order.
            var results = await System.Threading.Tasks.Task.WhenAll(searches);
            return new StartDeviceSearchResult(startInfo, Combine(results));
        }

        public Task<StartDeviceAlarmListenResult> StartDeviceAlarmListen(int vendorId, StartDeviceAlarmListenInfo startInfo, CancellationTokenSource tokenSource)
        {
            return Run<StartDeviceAlarmListenResult, StartDeviceAlarmListenInfo>(vendorId, m => m.StartDeviceAlarmListen, startInfo, tokenSource);
        }

        public Task<StopDeviceAlarmListenResult> StopDeviceAlarmListen(int vendorId, StopDeviceAlarmListenInfo stopInfo, CancellationTokenSource tokenSource)
        {
            return Run<StopDeviceAlarmListenResult, StopDeviceAlarmListenInfo>(vendorId, m => m.StopDeviceAlarmListen, stopInfo, tokenSource);
        }

        /// <summary>
        /// Subscribes with every plug-in; the results are combined into one.
        /// </summary>
        public async Task<SubscribeAlarmListenResult> SubscribeAlarmListen(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError, CancellationTokenSource tokenSource)
        {
            var subscribes = new List<Task<SubscribeAlarmListenResult>>();
            // Unlike search, every Vendor value subscribes, Onvif included.
            foreach (Vendor vendor in Enum.GetValues(typeof(Vendor)))
            {
                var worker = PluginsManager.GetWorker(vendor);
                subscribes.Add(Each(() => Tracked(worker, tokenSource, null, token => worker.Domain.RunTask<SubscribeAlarmListenResult>(worker.PluginManager.SubscribeAlarmListen, alarmAction, alarmError, token)),
                    result => new SubscribeAlarmListenResult(result)));
            }
            var results = await System.Threading.Tasks.Task.WhenAll(subscribes);
            return new SubscribeAlarmListenResult(Combine(results));
        }

        /// <summary>
        /// Connects through the device's vendor plug-in, or, for a device whose vendor is not known
        /// yet (one added by hand), through each SDK plug-in in turn; when that fails and not only
        /// SDK vendors are allowed, tries ONVIF. The result's VendorId names the plug-in that answered.
        /// </summary>
        public async Task<ConnectToDeviceResult> ConnectToDeviceAsync(int vendorId, ConnectToDeviceInfo connectInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null, bool useOnlySdkVendors = false)
        {
            // A vendor id with no worker counts as unknown, and then every vendor except Onvif is
            // tried in enum order.
            var isKnownVendor = GetWorker(vendorId) != null;
            var vendors = isKnownVendor
                ? new[] { vendorId }
                : ((Vendor[])Enum.GetValues(typeof(Vendor))).Where(vendor => vendor != Vendor.Onvif).Select(vendor => (int)vendor).ToArray();
            ConnectToDeviceResult result = null;
            foreach (var id in vendors)
            {
                // The tries run one after another, not in parallel; a throw or failure becomes a
                // failed result tagged with that vendor id, and the first success ends the loop.
                result = await Each(() => Run<ConnectToDeviceResult, ConnectToDeviceInfo>(id, m => m.ConnectToDeviceAsync, connectInfo, tokenSource, timeout),
                    failed => new ConnectToDeviceResult(id, connectInfo, failed));
                if (result.ExecuteResult.IsSuccess)
                {
                    return result;
                }
            }
            // A known vendor or an SDK-only call gets the last failed result back. Example: an
            // unknown vendor whose SDK plug-ins all fail falls through to ONVIF.
            if (useOnlySdkVendors || isKnownVendor)
            {
                return result;
            }
            // This last try is not wrapped in Each, so its exceptions reach the caller.
            return await Run<ConnectToDeviceResult, ConnectToDeviceInfo>((int)Vendor.Onvif, m => m.ConnectToDeviceAsync, connectInfo, tokenSource, timeout);
        }

        public ConnectToDeviceResult ConnectToDevice(int vendorId, ConnectToDeviceInfo connectInfo, CancellationTokenSource tokenSource)
        {
            var worker = GetWorker(vendorId);
            // The plug-in method is called directly on its manager with the cross-domain token and
            // blocks until it returns; the token is released right after.
            return Tracked(worker, tokenSource, null, token => worker.PluginManager.ConnectToDevice(connectInfo, token));
        }

        public Task<ConnectToStreamResult> ConnectToStreamAsync(int vendorId, ConnectToStreamInfo connectInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            return Run<ConnectToStreamResult, ConnectToStreamInfo>(vendorId, m => m.ConnectToStreamAsync, connectInfo, tokenSource, timeout);
        }

        public Task<DisconnectFromDeviceResult> DisconnectFromDeviceAsync(int vendorId, DisconnectFromDeviceInfo disconnectInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            return Run<DisconnectFromDeviceResult, DisconnectFromDeviceInfo>(vendorId, m => m.DisconnectFromDeviceAsync, disconnectInfo, tokenSource, timeout);
        }

        public Task<DisconnectFromStreamResult> DisconnectFromStreamAsync(int vendorId, DisconnectFromStreamInfo disconnectInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            return Run<DisconnectFromStreamResult, DisconnectFromStreamInfo>(vendorId, m => m.DisconnectFromStreamAsync, disconnectInfo, tokenSource, timeout);
        }

        public Task<bool> ReconnectDeviceAsync(int vendorId, ConnectToDeviceInfo reconnectInfo, CancellationTokenSource tokenSource)
        {
            return Run<bool, ConnectToDeviceInfo>(vendorId, m => m.ReconnectDeviceAsync, reconnectInfo, tokenSource);
        }

        public Task<bool> ReconnectStreamAsync(int vendorId, ReconnectToStreamInfo reconnectInfo, CancellationTokenSource tokenSource)
        {
            return Run<bool, ReconnectToStreamInfo>(vendorId, m => m.ReconnectStreamAsync, reconnectInfo, tokenSource);
        }

        public Task<DeviceInformationResult> GetDeviceInformationAsync(int vendorId, DeviceInformationInfo informationInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            return Run<DeviceInformationResult, DeviceInformationInfo>(vendorId, m => m.GetDeviceInformationAsync, informationInfo, tokenSource, timeout);
        }

        public Task<DisposeDeviceResult> DisposeDeviceAsync(int vendorId, DisposeDeviceInfo disposeInfo, CancellationTokenSource tokenSource)
        {
            return Run<DisposeDeviceResult, DisposeDeviceInfo>(vendorId, m => m.DisposeDeviceAsync, disposeInfo, tokenSource);
        }

        public Task<StartStreamResult> StartStreamAsync(int vendorId, StartStreamInfo streamInfo, IStreamObserver streamObserver, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            var worker = GetWorker(vendorId);
            // These calls need the observer as an extra argument, so they call Tracked with the
            // RunTask overload that takes one instead of going through Run.
            return Tracked(worker, tokenSource, timeout, token => worker.Domain.RunTask<StartStreamResult, StartStreamInfo>(worker.PluginManager.StartStreamAsync, streamInfo, streamObserver, token));
        }

        public StartStreamResult StartStream(int vendorId, StartStreamInfo streamInfo, IStreamObserver streamObserver, CancellationTokenSource tokenSource)
        {
            var worker = GetWorker(vendorId);
            return Tracked(worker, tokenSource, null, token => worker.PluginManager.StartStream(streamInfo, streamObserver, token));
        }

        public Task<StopStreamResult> StopStreamAsync(int vendorId, StopStreamInfo streamInfo, IStreamObserver streamObserver, CancellationTokenSource tokenSource)
        {
            var worker = GetWorker(vendorId);
            return Tracked(worker, tokenSource, null, token => worker.Domain.RunTask<StopStreamResult, StopStreamInfo>(worker.PluginManager.StopStreamAsync, streamInfo, streamObserver, token));
        }

        public StopStreamResult StopStream(int vendorId, StopStreamInfo streamInfo, IStreamObserver streamObserver, CancellationTokenSource tokenSource)
        {
            var worker = GetWorker(vendorId);
            return Tracked(worker, tokenSource, null, token => worker.PluginManager.StopStream(streamInfo, streamObserver, token));
        }

        public Task<CurrentStreamResult> GetCurrentStreamInformation(int vendorId, CurrentStreamInfo streamInfo, CancellationTokenSource tokenSource)
        {
            return Run<CurrentStreamResult, CurrentStreamInfo>(vendorId, m => m.GetCurrentStreamInformation, streamInfo, tokenSource);
        }

        public Task<PtzInformationResult> GetPtzInformationAsync(int vendorId, PtzInformationInfo ptzInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            return Run<PtzInformationResult, PtzInformationInfo>(vendorId, m => m.GetPtzInformationAsync, ptzInfo, tokenSource, timeout);
        }

        public Task<PtzPresetResult> SetPtzPresetAsync(int vendorId, PtzPresetInfo ptzInfo)
        {
            // A null source gives the call a token that only Dispose can cancel.
            return Run<PtzPresetResult, PtzPresetInfo>(vendorId, m => m.SetPtzPresetAsync, ptzInfo, null);
        }

        public Task<PtzTourResult> SetPtzTourAsync(int vendorId, PtzTourInfo ptzInfo)
        {
            return Run<PtzTourResult, PtzTourInfo>(vendorId, m => m.SetPtzTourAsync, ptzInfo, null);
        }

        public Task<PtzLineScanResult> SetPtzLineScanAsync(int vendorId, PtzLineScanInfo ptzInfo)
        {
            return Run<PtzLineScanResult, PtzLineScanInfo>(vendorId, m => m.SetPtzLineScanAsync, ptzInfo, null);
        }

        public Task<PtzMoveOperationResult> SetMoveOperationAsync(int vendorId, PtzMoveOperationInfo ptzInfo)
        {
            return Run<PtzMoveOperationResult, PtzMoveOperationInfo>(vendorId, m => m.SetMoveOperationAsync, ptzInfo, null);
        }

        public PtzMoveOperationResult SetMoveOperation(int vendorId, PtzMoveOperationInfo ptzInfo)
        {
            var worker = GetWorker(vendorId);
            // No caller source and no timeout are given, so only Dispose, called from another
            // thread, can cancel this call while it runs.
            return Tracked(worker, null, null, token => worker.PluginManager.SetMoveOperation(ptzInfo, token));
        }

        public Task<PtzSpeedResult> SetPtzSpeedAsync(int vendorId, PtzSpeedInfo ptzInfo)
        {
            return Run<PtzSpeedResult, PtzSpeedInfo>(vendorId, m => m.SetPtzSpeedAsync, ptzInfo, null);
        }

        public Task<SettingsInformationResult> GetSettingsIformationAsync(int vendorId, SettingsInformationInfo settingsInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            return Run<SettingsInformationResult, SettingsInformationInfo>(vendorId, m => m.GetSettingsIformationAsync, settingsInfo, tokenSource, timeout);
        }

        public Task<SetSettingsInformationResult> SetSettingsIformationAsync(int vendorId, SetSettingsInformationInfo setSettingsInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            return Run<SetSettingsInformationResult, SetSettingsInformationInfo>(vendorId, m => m.SetSettingsIformationAsync, setSettingsInfo, tokenSource, timeout);
        }

        public Task<RtspInformationResult> GetStreamRtspLink(int vendorId, RtspInformationInfo rtspRequestInfo)
        {
            return Run<RtspInformationResult, RtspInformationInfo>(vendorId, m => m.GetRtspStreamLink, rtspRequestInfo, null);
        }

        public Task<FindRecordResult> FindDeviceRecordsAsync(int vendorId, FindRecordInfo findRecordInfo, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            return Run<FindRecordResult, FindRecordInfo>(vendorId, m => m.FindDeviceRecordsAsync, findRecordInfo, tokenSource, timeout);
        }

        public Task<StartDeviceExportRecordResult> DeviceExportRecordStartAsync(int vendorId, StartDeviceExportRecordInfo downloadedInfo, IExportRecordStreamObserver streamObserver, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            var worker = GetWorker(vendorId);
            return Tracked(worker, tokenSource, timeout, token => worker.Domain.RunTask<StartDeviceExportRecordResult, StartDeviceExportRecordInfo>(worker.PluginManager.DeviceExportRecordStartAsync, downloadedInfo, streamObserver, token));
        }

        /// <summary>
        /// Repacking runs long, so it goes through RunLongTask (long-lived completion source).
        /// </summary>
        public Task<RecordRePackResult> DeviceRePackRecordAsync(int vendorId, DeviceRecordExporterInfo exporterInfo, CancellationTokenSource tokenSource)
        {
            var worker = GetWorker(vendorId);
            // No timeout is set for repacking, so only the caller's source or Dispose cancels it.
            return Tracked(worker, tokenSource, null, token => worker.Domain.RunLongTask<RecordRePackResult, DeviceRecordExporterInfo>(worker.PluginManager.DeviceRePackRecordAsync, exporterInfo, token));
        }

        public Task<StartDeviceOnlineRecordResult> DeviceOnlineRecordAsync(int vendorId, StartDeviceOnlineRecordInfo onlineInfo, IOnlineRecordStreamObserver streamObserver, CancellationTokenSource tokenSource, TimeSpan? timeout = null)
        {
            var worker = GetWorker(vendorId);
            return Tracked(worker, tokenSource, timeout, token => worker.Domain.RunTask<StartDeviceOnlineRecordResult, StartDeviceOnlineRecordInfo>(worker.PluginManager.DeviceOnlineRecordAsync, onlineInfo, streamObserver, token));
        }

        public Task<StopDeviceOnlineRecordResult> DeviceOnlineRecordStopAsync(int vendorId, StopDeviceOnlineRecordInfo stopInfo, CancellationTokenSource tokenSource)
        {
            return Run<StopDeviceOnlineRecordResult, StopDeviceOnlineRecordInfo>(vendorId, m => m.DeviceOnlineRecordStopAsync, stopInfo, tokenSource);
        }

        public Task<SpeedDeviceOnlineRecordResult> DeviceOnlineRecordSpeedAsync(int vendorId, SpeedDeviceOnlineRecordInfo speedInfo, CancellationTokenSource tokenSource)
        {
            return Run<SpeedDeviceOnlineRecordResult, SpeedDeviceOnlineRecordInfo>(vendorId, m => m.DeviceOnlineRecordSpeedAsync, speedInfo, tokenSource);
        }

        /// <summary>
        /// Cancels the calls this factory started; the plug-in domains belong to PluginsManager
        /// and stay loaded.
        /// </summary>
        public void Dispose()
        {
            lock (_sources)
            {
                // A snapshot is walked because Cancel runs registered callbacks on this thread and
                // the lock is reentrant, so a change to the list during cancelling cannot break
                // the loop.
                foreach (var source in _sources.ToList())
                {
                    source.Cancel();
                }
                // Release actions of calls that end later find their source already gone, and
                // Remove then does nothing.
                _sources.Clear();
            }
        }
    }
}
