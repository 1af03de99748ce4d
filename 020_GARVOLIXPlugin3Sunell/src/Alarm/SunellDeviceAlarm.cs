using System;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.Alarm.Results;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.SdkWrapper.Sunell;
using GARVOLIX.PluginCore.Enums;
using DeviceInfo = GARVOLIX.PluginCore.Info.DeviceInfo;

namespace GARVOLIX.Plugin3.Sunell.Alarm
{
    /// <summary>
    /// Listens to Sunell alarms through the SDK's alarm center on the CMS handle the vendor part
    /// hands in. A device is added to the center on its first registered alarm and removed after
    /// its last; alarms are matched back to their keys by device IP and serial number.
    /// </summary>
    internal class SunellDeviceAlarm : BaseDeviceAlarm<ISunellDeviceAlarmRegisterHolder, int>, ISunellDeviceAlarm
    {
        /// <summary>
        /// Motion alarms carry no channel, so they are reported on the device's first channel.
        /// </summary>
        private const int MotionChannelNumber = 0;

        /// <summary>
        /// Used when a sensor alarm's source id is not a number.
        /// </summary>
        private const int DefaultInputNumber = 1;

        /// <summary>
        /// Kept in a field so the delegate handed to native code is not collected.
        /// </summary>
        private readonly FAlarmCallback _cbAlarmCallback;

        private int _cmsHandle;

        public SunellDeviceAlarm(ISunellDeviceAlarmRegisterHolder alarmHolder) : base(alarmHolder)
        {
            _cbAlarmCallback = AlarmCallback;
        }

        protected override int VendorId => (int)Vendor.Sunell;

        /// <summary>
        /// Must be called before Initialization, which opens the alarm center on this handle.
        /// </summary>
        public void SetHandle(int cmsHandle)
        {
            _cmsHandle = cmsHandle;
        }

        /// <summary>
        /// The callback is registered before the center opens, so no alarm arrives unhandled.
        /// </summary>
        protected override void InitializationInternal()
        {
            SunellClient.AlarmCenter2_setAlarmCallbackExV2(_cmsHandle, _cbAlarmCallback);
            SunellClient.AlarmCenter2Open(_cmsHandle);
        }

        protected override IStartListenResult StartListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, int sessionId)
        {
            var deviceParams = new DeviceInfoEx();
            deviceParams.InetAddr.hostIP = deviceInfo.Ip;
            deviceParams.InetAddr.port = (ushort)deviceInfo.Port;
            deviceParams.InetAddr.ipProtoVer = IpProtoVersions.AF_INET;
            deviceParams.userId = deviceInfo.AutorizationInfo.Login;
            deviceParams.password = deviceInfo.AutorizationInfo.Password;
            // The same id StopListenInternal removes the device by.
            deviceParams.deviceID = deviceInfo.SerialNumber;
            SunellClient.AlarmCenter2AddDeviceInfo(_cmsHandle, deviceParams);

            return new StartListenResult(deviceInfo, alarmType, inputNumber, new TaskExecuteResult(TimeSpan.Zero));
        }

        protected override IStopListenResult StopListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, int sessionId)
        {
            SunellClient.AlarmCenter2RemoveDeviceInfo(_cmsHandle, deviceInfo.SerialNumber);

            return new StopListenResult(deviceInfo, alarmType, inputNumber, new TaskExecuteResult(TimeSpan.Zero));
        }

        protected override void DisposeInternal()
        {
            SunellClient.AlarmCenter2RemoveAll(_cmsHandle);
            SunellClient.AlarmCenter2Close(_cmsHandle);
        }

        /// <summary>
        /// Called on an SDK thread; exceptions are logged so none reaches native code.
        /// </summary>
        private int AlarmCallback(int cmsHandle, ref AlarmInfoExV2 alarmInfo, IntPtr dwUser)
        {
            try
            {
                var deviceAlarm = ToDeviceAlarm(alarmInfo);
                if (deviceAlarm == null)
                {
                    return 0;
                }

                if (deviceAlarm.AlarmType == AlarmType.SourceDetection)
                {
                    OnChannelAlarm(deviceAlarm);
                }
                else
                {
                    OnDeviceAlarmInput(deviceAlarm);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                _logger.Error(e.StackTrace);
            }

            return 0;
        }

        /// <summary>
        /// Only security alarms of the motion and sensor kinds are passed on, and only for a device
        /// whose alarm of that type is registered; anything else gives null.
        /// </summary>
        internal EventDeviceAlarm ToDeviceAlarm(AlarmInfoExV2 alarmInfo)
        {
            if (alarmInfo.alarmMajorType != SunellAlarmMajorType.DEV_ALARM_SCECURITY)
            {
                return null;
            }

            AlarmType alarmType;
            int number;
            switch ((SunellSecurityAlarmMinorType)alarmInfo.alarmMinorType)
            {
                case SunellSecurityAlarmMinorType.DEV_ALARM_SVIDEO_ABERRANT:
                    alarmType = AlarmType.SourceDetection;
                    number = MotionChannelNumber;
                    break;
                case SunellSecurityAlarmMinorType.DEV_ALARM_SENSOR:
                    alarmType = AlarmType.SourceInputNumber;
                    number = int.TryParse(alarmInfo.sourceId, out var sourceNumber) ? sourceNumber : DefaultInputNumber;
                    break;
                default:
                    return null;
            }

            var key = _alarmHolder.GetKey(alarmInfo.deviceIp, alarmInfo.deviceID, alarmType);
            if (key == null)
            {
                return null;
            }

            return new EventDeviceAlarm(key.DeviceInfo.Guid, alarmType, alarmInfo.alarmFlag == 1, number, DateTime.Now);
        }
    }
}
