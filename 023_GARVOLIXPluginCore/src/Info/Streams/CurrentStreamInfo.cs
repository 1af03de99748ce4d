using System;

namespace GARVOLIX.PluginCore.Info.Streams
{
    /// <summary>
    /// Информация о команде получения статуса потока
    /// </summary>
    [Serializable]
    public class CurrentStreamInfo : BaseInfo
    {
        /// <summary>
        /// Информация о потоке
        /// </summary>
        public StreamInfo StreamInfo { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="streamInfo">Информация о потоке</param>
        public CurrentStreamInfo(DeviceInfo deviceInfo, StreamInfo streamInfo)
            : base(deviceInfo)
        {
            // The stream descriptor is stored as passed; null is not rejected.
            StreamInfo = streamInfo;
        }
    }
}
