using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Поиск устройств
    /// </summary>
    public interface IDeviceSearch
    {
        #region Методы
        /// <summary>
        /// Запуск процесса поиска устройств
        /// </summary>
        /// <param name="localIp">The local ip.</param>
        void StartSearchDevices(String localIp = null);

        /// <summary>
        /// Остановка процесса поиска
        /// </summary>
        void StopSearchDevices();

        /// <summary>
        /// The device found.
        /// </summary>
        event EventHandler<SearchDevicesEventArgs> NewDevice;

        /// <summary>
        /// Создает устройство, которое имеет все плоды работы алгоритма поиска в найденном экземпляре устройства
        /// </summary>
        /// <param name="deviceSearchInfo">The device search info.</param>
        /// <returns>Созданное устройство</returns>
        IDevice GetDevice(DeviceSearchInfo deviceSearchInfo);

        #endregion
    }
}
