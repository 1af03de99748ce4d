using System;


namespace GARVOLIX.PluginCore.Info.DeviceRecords
{
    /// <summary>
    /// Объект ожидания остановки онлайн устройства
    /// </summary>
    [Serializable]
    public class SpeedDeviceOnlineRecordInfo : BaseInfo
    {
        /// <summary>
        /// Канал записи.
        /// </summary>
        public int ChannelNumber {get; private set;}

        /// <summary>
        /// UTC время начала интервала записи.
        /// </summary>
        public DateTime Start { get; private set; }

        /// <summary>
        /// UTC время окончания интервала записи.
        /// </summary>
        public DateTime Stop { get; private set; }

        /// <summary>
        /// Guid потока.
        /// </summary>
        public Guid GuidStream { get; private set; }

        /// <summary>
        /// True - увеличить скорость, false - уменьшить.
        /// </summary>
        public bool IsIncreaseSpeed { get; private set; }

        /// <summary>
        /// Объект ожидания остановки онлайн устройства
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="channelNumber">Канал записи.</param>
        /// <param name="start">UTC время начала интервала записи.</param>
        /// <param name="stop">UTC время окончания интервала записи.</param>
        /// <param name="guidStream">Guid потока.</param>
        /// <param name="isIncreaseSpeed">True - увеличить скорость, false - уменьшить.</param>
        public SpeedDeviceOnlineRecordInfo(DeviceInfo deviceInfo, int channelNumber,  DateTime start, DateTime stop, Guid guidStream, bool isIncreaseSpeed)
            : base(deviceInfo)
        {
            // None of the values is checked, so Guid.Empty for the stream and a Start later than
            // Stop are both accepted.
            ChannelNumber = channelNumber;
            // Start and Stop are documented as UTC, but their Kind is kept as passed.
            Start = start;
            Stop = stop;
            // Carries only a direction, true for faster and false for slower, not a speed value.
            IsIncreaseSpeed = isIncreaseSpeed;
            GuidStream = guidStream;
        }
    }
}
