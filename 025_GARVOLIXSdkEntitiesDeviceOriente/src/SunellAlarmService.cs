/*
 * Translates Sunell SDK alarm callbacks into the channel and device alarm events of the common
 * AlarmService. AlarmCallback finds the subscribed connection whose device matches the alarm's IP
 * and serial, then maps security alarms. A DEV_ALARM_SVIDEO_ABERRANT alarm becomes a motion-detect
 * event on the device's first channel, and a DEV_ALARM_SENSOR alarm becomes a device alarm input
 * event. The service is a singleton, and its callback delegate is built once in the constructor
 * and exposed through CbAlarmCallback.
 */
using System;
using System.Linq;
using GARVOLIX.SdkEntities.DeviceOriented.Sunell;
using GARVOLIX.SdkWrapper.Sunell;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Данный класс обеспечивает подписку на события вендора Sunell
    /// </summary>
    public sealed class SunellAlarmService : AlarmService
    {
        readonly FAlarmCallback _cbAlarmCallback;

        // ReSharper disable UnusedMember.Local
        SunellAlarmService()
        // ReSharper restore UnusedMember.Local
        {
            // Creating the delegate once means every use of CbAlarmCallback hands out the same
            // instance, which stays referenced for as long as the service does.
            _cbAlarmCallback = AlarmCallback;
        }

        public static SunellAlarmService Instance
        {
            get { return Singleton<SunellAlarmService>.Instance; }
        }

        internal FAlarmCallback CbAlarmCallback
        {
            get { return _cbAlarmCallback; }
        }

        int AlarmCallback(int cmsHandle, ref AlarmInfoExV2 alarmInfoExV2, IntPtr dwUser)
        {
            // Every path returns 0, including when nothing is subscribed or no device matches.
            if (SubscribedDeviceConnections.Count == 0)
                return 0;

            var deviceIp = alarmInfoExV2.deviceIp;
            var deviceSerial = alarmInfoExV2.deviceID;



            // A match needs both the IP and the serial, converted back to a string, to equal the
            // alarm's values; only Sunell connections are searched.
            var dC = SubscribedDeviceConnections
                .OfType<SunellDeviceConnection>()
                .FirstOrDefault(
                    deviceConnection =>
                    deviceConnection.CoupledDevice.IP == deviceIp &&
                    SunellSdkImplementor.Instance.BytesToString(deviceConnection.CoupledDevice.Serial) == deviceSerial);

            if (dC == null)
                return 0;

            if (alarmInfoExV2.alarmMajorType == SunellAlarmMajorType.DEV_ALARM_SCECURITY)
            {
                switch ((SunellSecurityAlarmMinorType) alarmInfoExV2.alarmMinorType)
                {
                    case SunellSecurityAlarmMinorType.DEV_ALARM_SVIDEO_ABERRANT:
                        {
                            var identifiableChannel = dC.CoupledDevice.Channels.FirstOrDefault();
                            // A device without channels produces no event.
                            if (identifiableChannel == null)
                                break;
                            //проверяем нужный нам слот и отправляем сообщение о потомтранслируем
                            OnChannelAlarm(new ChannelAlarmEventArgs(
                                ChannelAlarmTypes.MotionDetect, identifiableChannel,
                                alarmInfoExV2.alarmFlag == 1)
                            // трансляция старта или окончания наблюдения движения
                                );
                        }
                        break;
                    case SunellSecurityAlarmMinorType.DEV_ALARM_SENSOR:
                        int tempInt;
                        // The input number comes from sourceId: "3" gives 3, and a non-numeric
                        // value falls back to 1; alarmFlag 1 is passed as true and any other value
                        // as false.
                        var res = int.TryParse(alarmInfoExV2.sourceId, out tempInt);

                        OnDeviceAlarmInput(new DeviceAlarmInputEventArgs(
                            dC.CoupledDevice, alarmInfoExV2.alarmFlag == 1, res ? tempInt : 1));
                        break;
                }
            }
            return 0;
        }
    }
}
