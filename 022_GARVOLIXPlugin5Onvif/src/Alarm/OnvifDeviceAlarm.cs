/*
 * Exposes ONVIF motion alarms to the plugin's generic alarm framework by forwarding listen
 * requests to a DeviceEventService built around the injected device-event registry. Starting a
 * listen registers the device's address and credentials together with the base class's current
 * alarm and error callbacks. Stopping removes the device by address and port, and subscribing
 * replaces the callbacks. Both listen operations time themselves and never let an exception
 * escape: failures are logged and returned inside the result along with the elapsed time.
 */
using System;
using GARVOLIX.Plugin5.Onvif.Core;
using GARVOLIX.Plugin5.Onvif.Core.Events;
using GARVOLIX.Plugin5.Onvif.Interfaces;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.Alarm.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin5.Onvif.Alarm
{
    /// <inheritdoc cref="IOnvifDeviceAlarm" />
    internal class OnvifDeviceAlarm : BaseDeviceAlarm<IOnvifDeviceAlarmRegisterHolder, string>, IOnvifDeviceAlarm
    {
        /// <summary>
        /// Created once per instance and shared by every start, stop and subscribe call, so all
        /// devices listened to through this alarm go through the same service.
        /// </summary>
        private readonly DeviceEventService _eventService;

        public OnvifDeviceAlarm(IOnvifDeviceAlarmRegisterHolder alarmHolder, IDeviceEvents deviceEvents)
            : base(alarmHolder)
        {
            _eventService = new DeviceEventService(deviceEvents);
        }

        protected override int VendorId
        {
            get { return (int)Vendor.Onvif; }
        }

        protected override void InitializationInternal()
        {
        }

        protected override IStartListenResult StartListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, string sessionId)
        {
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                // alarmType and inputNumber are not passed on; the device is registered as a
                // whole, and those values only appear in the result and the log.
                _eventService.Add(deviceInfo.Guid, deviceInfo.Ip, deviceInfo.Port, deviceInfo.AutorizationInfo.Login,
                    deviceInfo.AutorizationInfo.Password, _alarmAction, _alarmError);
                // Elapsed is read here, before the finally block stops the watch, so the result
                // holds the time up to registration.
                var taskExecuteResult = new TaskExecuteResult(sw.Elapsed);
                return new StartListenResult(deviceInfo, alarmType, inputNumber, taskExecuteResult);
            }
            catch (Exception exception)
            {
                _logger.Error("{0}, alarmType: {1}, inputNumber:{2}, sessionId: {3}, Message:{4}", 
                    deviceInfo, alarmType, inputNumber, sessionId, exception.Message);
                _logger.Error(exception.StackTrace);
                var taskExecuteResult = new TaskExecuteResult(sw.Elapsed, exception.Message);
                return new StartListenResult(deviceInfo, alarmType, inputNumber, taskExecuteResult);
            }
            finally
            {
                sw.Stop();
            }
        }

        protected override IStopListenResult StopListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, string sessionId)
        {
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                // Removal is keyed by address and port, not by the Guid used when adding.
                _eventService.Remove(deviceInfo.Ip, deviceInfo.Port);
                var taskExecuteResult = new TaskExecuteResult(sw.Elapsed);
                return new StopListenResult(deviceInfo, alarmType, inputNumber, taskExecuteResult);
            }
            catch (Exception exception)
            {
                _logger.Error("{0}, alarmType: {1}, inputNumber:{2}, sessionId: {3}, Message:{4}",
                    deviceInfo, alarmType, inputNumber, sessionId, exception.Message);
                _logger.Error(exception.StackTrace);
                var taskExecuteResult = new TaskExecuteResult(sw.Elapsed, exception.Message);
                return new StopListenResult(deviceInfo, alarmType, inputNumber, taskExecuteResult);
            }
            finally
            {
                sw.Stop();
            }
        }

        protected override void SubscribeAlarmListenInternal(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError)
        {
            _eventService.SetActions(alarmAction, alarmError);
        }
    }
}
