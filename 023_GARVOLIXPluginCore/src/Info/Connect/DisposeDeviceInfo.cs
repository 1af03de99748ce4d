using System;


namespace GARVOLIX.PluginCore.Info.Connect
{
    /// <summary>
    /// Информация об удалении устройства
    /// </summary>
    [Serializable]
    public class DisposeDeviceInfo : BaseInfo
    {
        /// <summary>
        /// Информация об удалении устройства
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        public DisposeDeviceInfo(DeviceInfo deviceInfo)
            : base(deviceInfo)
        {
        }
    }
}
