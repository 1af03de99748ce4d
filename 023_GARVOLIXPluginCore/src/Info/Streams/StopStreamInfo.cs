using System;

namespace GARVOLIX.PluginCore.Info.Streams
{
    /// <summary>
    /// Информация о команде остановки потока
    /// </summary>
    [Serializable]
    public class StopStreamInfo : BaseInfo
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
        public StopStreamInfo(DeviceInfo deviceInfo, StreamInfo streamInfo)
            : base(deviceInfo)
        {
            // The stream descriptor is stored as passed; null is not rejected.
            StreamInfo = streamInfo;
        }
    }
}
