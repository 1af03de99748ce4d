using System;


namespace GARVOLIX.PluginCore.Info.Connect
{
    /// <summary>
    /// Информация о подключении к устройству
    /// </summary>
    [Serializable]
    public class ConnectToDeviceInfo : BaseInfo
    {
        /// <summary>
        /// Информация о подключении к устройству
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        public ConnectToDeviceInfo(DeviceInfo deviceInfo)
            : base(deviceInfo)
        {
        }
    }
}
