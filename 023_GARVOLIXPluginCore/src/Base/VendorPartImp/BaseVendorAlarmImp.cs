/*
 * Adapts a device authorization component and a device alarm component into alarm-listen
 * operations that return result objects. To start a listen, it first opens a session through the
 * authorization component. A continuation then starts listening on the alarm component with that
 * session id and merges both execute results. If listening does not succeed, the session is
 * stopped, but only when the device has no remaining listens. Stopping asks the alarm component to
 * stop, then closes the session once the device is no longer listened to. Both continuations go
 * through ReadTemplateResult, which turns faults, cancellation and failed results into error
 * results built by the supplied lambdas.
 */
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Base.SessionAutorization.Info;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Alarm;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Base.Alarm.Results;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    /// <summary>
    /// TA and TSA must both work with the same session id type TSID, so a session opened by TA can
    /// be passed to TSA when listening starts.
    /// </summary>
    public class BaseVendorAlarmImp<TA, TSA, TSID> : BaseVendorPartImp, IBaseVendorAlarmImp<TSID>
        where TA:class, IBaseDeviceAutorization<TSID>
        where TSA:class, IBaseDeviceAlarm<TSID>
    {
        /// <summary>
        /// Both injected components are used directly by the public pass-through members; the start
        /// and stop continuations resolve their own TA and TSA from IoCPluginCore instead.
        /// </summary>
        protected readonly TA _deviceAutorization;
        protected readonly TSA _deviceAlarm;

        protected BaseVendorAlarmImp(TA deviceAutorization, TSA deviceAlarm)
        {
            _deviceAutorization = deviceAutorization;
            _deviceAlarm = deviceAlarm; 
        }
        #region Implementation IBaseVendorAlarmImp
        public void Initialization()
        {
            _deviceAlarm.Initialization();
        }
        public Task<StartDeviceAlarmListenResult> StartDeviceAlarmListen(StartDeviceAlarmListenInfo startInfo, CancellationToken token)
        {
            // The session is keyed by the device from the start request; the second argument is
            // left null.
            var startSess = new StartSessionInfo(startInfo.DeviceInfo,null);
            // The token is also given to ContinueWith, so if it is canceled before the session
            // task finishes, the returned task ends canceled instead of producing a
            // StartDeviceAlarmListenResult.
            return _deviceAutorization.StartAsync(startSess, token)
                .ContinueWith((task) => ReadStartDeviceAlarmListen(task, startInfo, token), token);
        }
        public Task<StopDeviceAlarmListenResult> StopDeviceAlarmListen(StopDeviceAlarmListenInfo stopInfo, CancellationToken token)
        {
            // The session is not touched before stopping; whether it closes is decided afterwards
            // in ReadStopDeviceAlarmListen.
            return _deviceAlarm.StopListenAsync(stopInfo.DeviceInfo, stopInfo.AlarmType, stopInfo.AlarmInput,token)
                .ContinueWith((task) => ReadStopDeviceAlarmListen(task,stopInfo,token),token);
        }
        public Task<SubscribeAlarmListenResult> SubscribeAlarmListen(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError, CancellationToken token)
        {
            // The alarm component's bool is turned into a result object by
            // ReadSubscribeAlarmListen.
            return _deviceAlarm.SubscribeAlarmListen(alarmAction, alarmError, token)
                .ContinueWith((task)=>ReadSubscribeAlarmListen(task), token);
        }
        public Task<bool> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
        {
            return _deviceAlarm.DisposeDeviceAsync(disposeInfo,token);
        }
        #endregion

        public void AutoCloseSessionId(TSID sesionId)
        {
            _deviceAlarm.AutoCloseSessionId(sesionId);
        }

        private StartDeviceAlarmListenResult ReadStartDeviceAlarmListen(Task<ISessionStartResult<TSID>> sessionTask, StartDeviceAlarmListenInfo startInfo, CancellationToken token)
        {
            // The session result is read here, before ReadTemplateResult, so the message can carry
            // the device and its authorization info.
            var sessionOpenResult = sessionTask.Result;
            DeviceInfo dev = sessionOpenResult.SessionKey.DeviceInfo;
            var autorization = sessionOpenResult.SessionKey.DeviceInfo.AutorizationInfo;
            var msg = string.Format(PluginCoreResources.BaseVendorAlarmImp_StartDeviceAlarmListen, dev, autorization);
            return ReadTemplateResult(msg, sessionTask,
                (sessTask) =>
                {
                    // Both components are resolved from IoCPluginCore.Instance rather than taken
                    // from the fields.
                    TSA deviceAlarm = IoCPluginCore.Instance.Get<TSA>();
                    TA deviceAutorization = IoCPluginCore.Instance.Get<TA>();
                    DeviceInfo szDevInfo = sessTask.SessionKey.DeviceInfo;
                    IStartListenResult startListenResult = null;
                    if (sessTask.ExecuteResult.IsSuccess)
                    {
                        // The listen is started with the session id just opened, and the call
                        // blocks on its result.
                        startListenResult = deviceAlarm.StartListenAsync(szDevInfo, startInfo.AlarmType, startInfo.AlarmInput, sessTask.SessionId,token).Result;
                        if (startListenResult.ExecuteResult.IsSuccess)
                        {
                            // The session's execute result is added to the listen result, so a
                            // successful start reports both steps.
                            startListenResult.ExecuteResult.AddResult(sessTask.ExecuteResult);
                            return new StartDeviceAlarmListenResult(startInfo, startListenResult.ExecuteResult);
                        }
                    }
                    // This is reached when the session or the listen did not succeed. The session
                    // is closed only if the alarm component reports no listen left on the device,
                    // so other listens on the same device keep their session.
                    StopSessionIfNotListenDevice(startInfo.DeviceInfo, token, deviceAlarm, deviceAutorization);
                    return new StartDeviceAlarmListenResult(startInfo, startListenResult.ExecuteResult);
                }, 
                (sessTask, errorResult) => new StartDeviceAlarmListenResult(startInfo,errorResult), token);
        }
        private StopDeviceAlarmListenResult ReadStopDeviceAlarmListen(Task<IStopListenResult> stopListenTask, StopDeviceAlarmListenInfo stopInfo, CancellationToken token)
        {
            var stopListenResult = stopListenTask.Result;
            var dev = stopListenResult.DeviceInfo;
            var msg = string.Format(PluginCoreResources.BaseVendorAlarmImp_StopDeviceAlarmListen, dev);
            return ReadTemplateResult(msg, stopListenTask,
                (sessTask)=>
                {
                    TSA deviceAlarm = IoCPluginCore.Instance.Get<TSA>();
                    TA deviceAutorization = IoCPluginCore.Instance.Get<TA>();
                    // The session is closed once no listen remains on the device. The stop task is
                    // started but not waited on, so the returned result reflects only the
                    // stop-listen outcome.
                    if (!deviceAlarm.IsListenDevice(stopInfo.DeviceInfo))
                    {
                        var sessionStopInfo = new StopSessionInfo(stopInfo.DeviceInfo, null);
                        var taskSessionStop = deviceAutorization.StopAsync(sessionStopInfo, token);
                    }
                    return new StopDeviceAlarmListenResult(stopInfo, sessTask.ExecuteResult);
                },
                (sessTask,errorResult) => new StopDeviceAlarmListenResult(stopInfo,errorResult), token);
        }
        private SubscribeAlarmListenResult ReadSubscribeAlarmListen(Task<bool> task)
        {
            // The bool becomes a result with zero elapsed time: true gives a success, and false
            // gives the SubscribeAlarmListenError message.
            var resultOrnot = task.Result;
            var executeResult = resultOrnot ? new TaskExecuteResult(TimeSpan.Zero) :
                                            new TaskExecuteResult(TimeSpan.Zero, PluginCoreResources.BaseVendorAlarmImp_SubscribeAlarmListenError);
            return new SubscribeAlarmListenResult(executeResult);
        }
        /// <summary>
        /// Blocks on the session stop. It returns the stop's execute result only when a stop ran
        /// and succeeded, and null otherwise, including when the device still has listens.
        /// </summary>
        private TaskExecuteResult StopSessionIfNotListenDevice(DeviceInfo deviceInfo, CancellationToken token, TSA deviceAlarm, TA deviceAutorization)
        {
            if(!deviceAlarm.IsListenDevice(deviceInfo))
            { 
                var sessionStopInfo = new StopSessionInfo(deviceInfo, null);
                var taskSessionStop = deviceAutorization.StopAsync(sessionStopInfo, token);
                var stopRes = taskSessionStop.Result;
                if(stopRes.ExecuteResult.IsSuccess)
                    return stopRes.ExecuteResult;
            }
            return null;
        }

        /// <summary>
        /// Nothing is released here; the injected components are not disposed by this class.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
