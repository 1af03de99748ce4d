using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Base.Alarm.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm
{
    /// <summary>
    /// Base alarm listen interface
    /// </summary>
    public interface IBaseDeviceAlarm<T> : IDisposable
    {
        /// <summary>
        /// Init alarm holder
        /// </summary>
        void Initialization();

        /// <summary>
        /// For external calls to cancel sessions.
        /// </summary>
        /// <param name="sessionId">SessionId</param>
        void AutoCloseSessionId(T sessionId);

        /// <summary>
        /// Holder have device information
        /// </summary>
        bool IsListenDevice(DeviceInfo deviceInfo);

        /// <summary>
        /// Alarm listen session login device and pushed event 
        /// </summary>
        Task<IStartListenResult> StartListenAsync(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber,
            T sessionId, CancellationToken token);

        /// <summary>
        /// Stop alarm listen session logout device and removed event
        /// </summary>
        Task<IStopListenResult> StopListenAsync(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber,
            CancellationToken token);

        /// <summary>
        /// Subscribe Alarm event listen devices
        /// </summary>
        Task<bool> SubscribeAlarmListen(Action<EventDeviceAlarm> alarmAction,
            Action<EventDeviceError> alarmError, CancellationToken token);

        /// <summary>
        /// Disconnect device connection from alarm holder
        /// </summary>
        Task<bool> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CancellationToken token);
    }
}
