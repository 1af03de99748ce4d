/*
 * Bridges the vendor plug-ins and alarm execution. SubscribeToAlarmServiceEvents registers the
 * alarm and error callbacks with the vendor factory and the auto-stop handler with the holder. It
 * then asks the factory to listen on every device detection and input number that active rules
 * use. Each reported alarm becomes a detection or input source, which is started or stopped
 * through the execute service, and input sources are tracked by the auto-stop holder until their
 * end arrives. One cancellation token source is shared by every listen call, and Dispose cancels
 * it and tears the holder down.
 */
using System;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Holders;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.Utils.Logger;
using Resource = GARVOLIX.TaskServer.Core.Resource;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices
{
    /// <summary>
    /// Receives the alarms the vendor plug-ins report and hands them to the alarm reactions; keeps
    /// the devices subscribed to the detections and inputs the active rules listen for. An input
    /// (or external) source that never reports its end is stopped by AlarmSourceAutoStopHolder's
    /// timeout. The plug-ins run in their own application domains and call back through delegates
    /// on this object, so it is passed to them by reference and lives as long as the server.
    /// </summary>
    internal class AlarmService : MarshalByRefObject, IAlarmService
    {
        private readonly IVendorFactory _vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
        private readonly ISystemPerimeter _systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
        private readonly IAlarmServiceExecuteImp _alarmServiceExecute = IoCServiceServer.Instance.Get<IAlarmServiceExecuteImp>();
        /// <summary>
        /// Passed to every listen, start and stop call on the vendor factory; cancelling it in
        /// Dispose ends them all at once, and as a readonly field it is never replaced while the
        /// service lives.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();

        public void SubscribeToAlarmServiceEvents()
        {
            // The callbacks are registered before any device subscription below, so alarms from a
            // device that starts reporting at once already have a handler.
            AlarmSourceAutoStopHolder.Instance.OnAlarmSourceAutoStop += OnAlarmSourceAutoStop;
            _vendorFactory.SubscribeAlarmListen(OnDeviceAlarm, OnDeviceError, _tokenSource);

            // The rule implementation is resolved here, not in a field: it resolves this service
            // itself when a rule is saved.
            var alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
            foreach (var device in alarmRuleImp.ActiveDeviceByDetectionInRules())
            {
                // A number used by several rules of the same device is subscribed once; for
                // example numbers 1, 3, 1 give two listens, for 1 and 3.
                foreach (var number in device.Value.Distinct())
                {
                    SubscribeToDevice(device.Key, MarshalAlarmEventType.Detection, number);
                }
            }
            foreach (var device in alarmRuleImp.ActiveDeviceByInputInRules())
            {
                foreach (var number in device.Value.Distinct())
                {
                    SubscribeToDevice(device.Key, MarshalAlarmEventType.Input, number);
                }
            }
        }

        public void SubscribeToDevice(MarshalDevice mDevice, MarshalAlarmEventType type, int number)
        {
            Logger.Debug(TaskServerResources.AlarmService_SubscribeToDevice + " {0} {1} {2}", mDevice.Guid, type, number);
            // The request goes to the plug-in chosen by the device's VendorId and carries the
            // shared token source.
            _vendorFactory.StartDeviceAlarmListen(mDevice.VendorId, mDevice.ToStartDeviceAlarmListenInfo(type, number), _tokenSource);
        }

        public void UnSubscribeToDevice(MarshalDevice mDevice, MarshalAlarmEventType type, int number)
        {
            Logger.Debug(TaskServerResources.AlarmService_UnSubscribeToDevice + " {0} {1} {2}", mDevice.Guid, type, number);
            // Mirrors SubscribeToDevice, with the stop info built from the same type and number.
            _vendorFactory.StopDeviceAlarmListen(mDevice.VendorId, mDevice.ToStopDeviceAlarmListenInfo(type, number), _tokenSource);
        }

        /// <summary>
        /// A detection is reported per channel number, an input per input number of the device;
        /// IsActive tells the start from the end of the alarm.
        /// </summary>
        private void OnDeviceAlarm(EventDeviceAlarm alarm)
        {
            try
            {
                var device = _systemPerimeter.GetDevice(alarm.DeviceGuid);
                // An alarm for a device unknown to the perimeter is logged and dropped, and no
                // source is started or stopped.
                if (device == null)
                {
                    Logger.Error(Resource.AlarmService_NoDeviceFoundWithGuid + " {0}", alarm.DeviceGuid);
                    return;
                }

                // Alarm types other than these two fall through the switch and are ignored.
                switch (alarm.AlarmType)
                {
                    case AlarmType.SourceDetection:
                        // alarm.Number is the channel number on the device; it is mapped to the
                        // channel object whose Guid identifies the detection source.
                        var channel = _systemPerimeter.GetChannelByNumber(device.Guid, alarm.Number);
                        if (channel == null)
                        {
                            Logger.Error(Resource.AlarmService_CanNotFindChannelForDevice + " {0} {1}", alarm.Number, device.Guid);
                            return;
                        }
                        var detection = new MarshalAlarmSourceDetection { GuidChannel = channel.Guid, Channel = channel };
                        if (alarm.IsActive)
                        {
                            _alarmServiceExecute.StartAsync(detection, alarm.Date);
                        }
                        else
                        {
                            _alarmServiceExecute.StopAsync(detection, alarm.Date);
                        }
                        break;

                    case AlarmType.SourceInputNumber:
                        var input = new MarshalAlarmSourceInput { DeviceGuid = device.Guid, Device = device, AlarmInputNumber = alarm.Number };
                        if (alarm.IsActive)
                        {
                            // Registered with the holder before starting, so if the device never
                            // sends the end, the holder's timeout raises OnAlarmSourceAutoStop and
                            // closes the source.
                            AlarmSourceAutoStopHolder.Instance.Set(input);
                            _alarmServiceExecute.StartAsync(input, alarm.Date);
                        }
                        else
                        {
                            // Removed from the holder before stopping, so the timeout does not
                            // send a second stop for a source that has already ended.
                            AlarmSourceAutoStopHolder.Instance.RemoveSource(input);
                            _alarmServiceExecute.StopAsync(input, alarm.Date);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // A plug-in invokes this callback, so any failure is logged here with the alarm's
                // device, type and number and is not thrown back to the caller.
                Logger.Error(Resource.AlarmService_ErrorCallingSourceRuleWithNumberServer + " {0} {1} {2}: {3}", alarm.DeviceGuid, alarm.AlarmType, alarm.Number, ex.Message);
                Logger.Error(Resource.AlarmService_ErrorStackTrace + " {0}", ex.StackTrace);
            }
        }

        private void OnDeviceError(EventDeviceError error)
        {
            // Errors are only logged; an input source that has already started stays open until
            // its end arrives or the auto-stop timeout fires.
            Logger.Error(Resource.AlarmService_ErrorDeviceGuid + " {0} {1} {2}", error.DeviceGuid, error.AlarmType, error.Number);
        }

        private void OnAlarmSourceAutoStop(object sender, AlarmSourceAutoStopEventArgs e)
        {
            Logger.Debug(Resource.AlarmService_AutoClosingSession + " {0}", e.Source.Guid);
            // The holder may report either input or external sources, and any other type is only
            // logged. The stop carries the server's local time because no device reported the end.
            var input = e.Source as MarshalAlarmSourceInput;
            if (input != null)
            {
                _alarmServiceExecute.StopAsync(input, DateTime.Now);
            }
            var external = e.Source as MarshalAlarmSourceExternal;
            if (external != null)
            {
                _alarmServiceExecute.StopAsync(external, DateTime.Now);
            }
        }

        public override object InitializeLifetimeService()
        {
            // A null lease makes the remoting runtime keep this object alive indefinitely, so
            // plug-in callbacks do not fail on an expired lease.
            return null;
        }

        public void Dispose()
        {
            // The handler is detached first, then the shared token is cancelled, then the holder
            // is disposed; the holder is the shared Instance, so disposing it here affects every
            // other user of it.
            AlarmSourceAutoStopHolder.Instance.OnAlarmSourceAutoStop -= OnAlarmSourceAutoStop;
            _tokenSource.Cancel();
            AlarmSourceAutoStopHolder.Instance.Dispose();
        }
    }
}
