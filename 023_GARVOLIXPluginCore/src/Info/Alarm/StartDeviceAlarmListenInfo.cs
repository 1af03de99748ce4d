using System;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Info.Alarm
{
    /// <summary>
    /// Информация о начале подписки на тревоги.
    /// </summary>
    [Serializable]
    public class StartDeviceAlarmListenInfo : BaseInfo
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
        public StartDeviceAlarmListenInfo(DeviceInfo deviceInfo, AlarmType alarmType, int alarmInput = 0)
            : base(deviceInfo)
        {
            // Neither alarmType nor alarmInput is checked here. alarmInput defaults to 0 when it
            // is omitted.
            AlarmType = alarmType;
            AlarmInput = alarmInput;
        }
    }
}
