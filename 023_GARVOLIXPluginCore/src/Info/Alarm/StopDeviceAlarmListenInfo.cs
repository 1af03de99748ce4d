using System;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Info.Alarm
{
    /// <summary>
    /// Информация о прекращении подписки на тревоги.
    /// </summary>
    [Serializable]
    public class StopDeviceAlarmListenInfo : BaseInfo
    {
        /// <summary>
        /// Тип тревоги.
        /// </summary>
        public AlarmType AlarmType { get; private set; }

        /// <summary>
        /// Номер тревожного входа.
        /// </summary>
        public int AlarmInput { get; private set; }

        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="deviceInfo">
        /// Информация об устройстве.
        /// </param>
        /// <param name="alarmType">
        /// Тип тревоги.
        /// </param>
        /// <param name="alarmInput">
        /// Номер тревожного канала.
        /// </param>
        public StopDeviceAlarmListenInfo(DeviceInfo deviceInfo, AlarmType alarmType, int alarmInput = 0)
            : base(deviceInfo)
        {
            // Takes the same fields as StartDeviceAlarmListenInfo. alarmInput also defaults to 0,
            // and neither value is checked.
            AlarmType = alarmType;
            AlarmInput = alarmInput;
        }
    }
}
