using System;

namespace GARVOLIX.PluginCore.Info.DeviceSearch
{
    /// <summary>
    /// Запустить поиск устройств.
    /// </summary>
    [Serializable]
    public class StartDeviceSearchInfo
    {
        /// <summary>
        /// Ip адрес для определения типа сети в которой происходит поиск устройств.
        /// Для определения локальной сети использует 127.0.0.1
        /// </summary>
        public string Ip { get; private set; }

        /// <summary>
        /// Запустить поиск устройств.
        /// </summary>
        /// <param name="ip">
        /// Ip адрес для определения типа сети в которой происходит поиск устройств.
        /// Для определения локальной сети использует 127.0.0.1
        /// </param>
        public StartDeviceSearchInfo(string ip)
        {
            Ip = ip;
        }
    }
}
