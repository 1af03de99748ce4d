using System;


namespace GARVOLIX.PluginCore.Info.Connect
{
    /// <summary>
    /// Информация о подключении к потоку
    /// </summary>
    [Serializable]
    public class ConnectToStreamInfo : BaseInfo
    {
        /// <summary>
        /// Информация о трансляции
        /// </summary>
        public StreamInfo StreamInfo { get; private set; }

        /// <summary>
        /// Информация о подключении к потоку
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="streamInfo">Информация о потоке</param>
        public ConnectToStreamInfo(DeviceInfo deviceInfo, StreamInfo streamInfo)
            : base(deviceInfo)
        {
            // streamInfo is stored unchecked and may be null.
            StreamInfo = streamInfo;
        }
    }
}
