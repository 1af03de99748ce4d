using System;


namespace GARVOLIX.PluginCore.Info.Connect
{
    /// <summary>
    /// Информация об отключении устройства
    /// </summary>
    [Serializable]
    public class DisconnectFromDeviceInfo : BaseInfo
    {
        /// <summary>
        /// Информация об отключении устройства
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        public DisconnectFromDeviceInfo(DeviceInfo deviceInfo)
            : base(deviceInfo)
        {
        }
    }
}
