using System;

namespace GARVOLIX.PluginCore.Info.DeviceRecords
{
    /// <summary>
    /// Информация о экспорте видеоархива.
    /// </summary>
    [Serializable]
    public class StartDeviceExportRecordInfo : BaseInfo
    {
        /// <summary>
        /// Полный путь сохранения файла
        /// Примеры: "D:\\Channel1_05_07_2012_09_00_00-09_10_00.mp4" для устройств Tvt;
        /// "D:\\temp\\stream.avi" для устройств Hikvision.
        /// </summary>
        public string FilePath { get; private set; }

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
        /// Информация о экспорте видеоархива.
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве.</param>
        /// <param name="filePath">
        /// Полный путь сохранения файла
        /// Примеры: "D:\\Channel1_05_07_2012_09_00_00-09_10_00.mp4" для устройств Tvt;
        /// "D:\\temp\\stream.avi" для устройств Hikvision.
        /// </param>
        /// <param name="channelNumber">Канал записи.</param>
        /// <param name="start">UTC время начала интервала записи.</param>
        /// <param name="stop">UTC время окончания интервала записи.</param>
        public StartDeviceExportRecordInfo(DeviceInfo deviceInfo, string filePath, int channelNumber, DateTime start, DateTime stop)
            : base(deviceInfo)
        {
            // filePath comes before channelNumber, unlike the other record requests, so positional
            // calls must keep this order. The path is stored unchecked.
            FilePath = filePath;
            ChannelNumber = channelNumber;
            // Start and Stop are documented as UTC, but their Kind is kept as passed. A Start
            // later than Stop is not rejected.
            Start = start;
            Stop = stop;
        }
    }
}
