using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// Статусы девайса
    /// </summary>
    [Serializable]
    public enum MarshalDeviceStatuses
    {
        /// <summary>
        /// Подключенно
        /// </summary>
        Connected = 0,
        /// <summary>
        /// Устройство не доступно
        /// </summary>
        NotAvailable = 1,
    }
}
