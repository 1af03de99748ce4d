using System;

namespace GARVOLIX.PluginCore.Info.DeviceRecords
{
    /// <summary>
    /// Информация о прервавшейся записи.
    /// </summary>
    [Serializable]
    public class StopDeviceOnlineRecordInfo : BaseInfo
    {
        /// <summary>
        /// Канал записи.
        /// </summary>
        public int ChannelNumber { get; private set; }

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
        /// Конструктор
        /// </summary>
        /// <param name="deviceInfo">Информация о прервавшейся записи.</param>
        /// <param name="channelNumber">Канал записи.</param>
        /// <param name="start">UTC время начала интервала записи.</param>
        /// <param name="stop">UTC время окончания интервала записи.</param>
        /// <param name="guidStream">Guid потока.</param>
        public StopDeviceOnlineRecordInfo(DeviceInfo deviceInfo, int channelNumber, DateTime start, DateTime stop, Guid guidStream)
            : base(deviceInfo)
        {
            // Takes the fields of StartDeviceOnlineRecordInfo plus GuidStream. Nothing is checked,
            // so Guid.Empty and a Start later than Stop are accepted.
            ChannelNumber = channelNumber;
            Start = start;
            // Documented as UTC, but the Kind of Start and Stop is kept as passed.
            Stop = stop;
            GuidStream = guidStream;
        }
    }
}
