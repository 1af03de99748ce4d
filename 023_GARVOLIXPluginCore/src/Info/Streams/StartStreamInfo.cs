using System;

namespace GARVOLIX.PluginCore.Info.Streams
{
    /// <summary>
    /// Информация о команде запуска потока
    /// </summary>
    [Serializable]
    public class StartStreamInfo : BaseInfo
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
        public StartStreamInfo(DeviceInfo deviceInfo, StreamInfo streamInfo)
            : base(deviceInfo)
        {
            // The stream descriptor is stored as passed; null is not rejected.
            StreamInfo = streamInfo;
        }
    }
}
