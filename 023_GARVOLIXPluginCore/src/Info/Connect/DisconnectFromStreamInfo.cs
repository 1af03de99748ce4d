using System;


namespace GARVOLIX.PluginCore.Info.Connect
{   
    /// <summary>
    /// Информация об отключении от потока устройства
    /// </summary>
    [Serializable]
    public class DisconnectFromStreamInfo : BaseInfo
    {
        /// <summary>
        /// Информация о трансляции
        /// </summary>
        public StreamInfo StreamInfo { get; private set; }

        /// <summary>
        /// Информация об отключении от потока устройства
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        /// <param name="streamInfo">Информация о потоке</param>
        public DisconnectFromStreamInfo(DeviceInfo deviceInfo, StreamInfo streamInfo)
            : base(deviceInfo)
        {
            // streamInfo is stored unchecked and may be null.
            StreamInfo = streamInfo;
        }
    }
}
