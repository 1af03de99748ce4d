using System;

namespace GARVOLIX.PluginCore.Info.Settings
{
    /// <summary>
    /// Информация о команде получения данных устройства
    /// </summary>
    [Serializable]
    public class DeviceInformationInfo: BaseInfo
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="deviceInfo">Информация об устройстве</param>
        public DeviceInformationInfo(DeviceInfo deviceInfo)
            : base(deviceInfo)
        {
            
        }
    }
}
