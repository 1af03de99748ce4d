using System;

namespace GARVOLIX.PluginCore.Info.DeviceRecords
{
    /// <summary>
    /// Информация о видеоархиве.
    /// </summary>
    [Serializable]
    public class StartDeviceOnlineRecordInfo : BaseInfo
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
        /// Информация о видеоархиве.
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве.</param>
        /// <param name="channelNumber">Канал записи.</param>
        /// <param name="start">UTC время начала интервала записи.</param>
        /// <param name="stop">UTC время окончания интервала записи.</param>
        public StartDeviceOnlineRecordInfo(DeviceInfo deviceInfo, int channelNumber, DateTime start, DateTime stop)
            : base(deviceInfo)
        {   
            // Nothing is checked: the channel may be 0 or negative, and Start may be later than
            // Stop. Start and Stop are documented as UTC, but their Kind is kept as passed.
            ChannelNumber = channelNumber;
            Start = start;
            Stop = stop;
        }
    }
}
