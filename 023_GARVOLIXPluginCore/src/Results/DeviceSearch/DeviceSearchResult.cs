using System;

using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Results.DeviceSearch
{
    /// <summary>
    /// Результат отправки запроса к физическому серверу о найденном устройстве
    /// </summary>
    /// <remarks>
    /// Результат через AppDomain'ы передается без указания пространства имен
    /// </remarks>
    [Serializable]
    public sealed class DeviceSearchResult : IDeviceSearchResult
    {
        /// <summary>
        /// Readonly fields set once in the constructor make the result immutable after creation.
        /// </summary>
        private readonly int _vendorId;
        /// <summary>
        /// Идентификатор вендора устройства
        /// </summary>
        public int VendorId { get { return _vendorId; } }

        private readonly string _ipAddress;
        /// <summary>
        /// IP-Адрес устройства
        /// </summary>
        public string IpAddress { get { return _ipAddress; } }

        private readonly int _port;
        /// <summary>
        /// Порт устройства
        /// </summary>
        public int Port { get { return _port; } }

        private readonly string _deviceType;
        /// <summary>
        /// Тип устройства
        /// </summary>
        public string DeviceType { get { return _deviceType; } }

        private readonly string _serialNo;
        /// <summary>
        /// Серийный номер устройства
        /// </summary>
        public string SerialNo { get { return _serialNo; } }

        private readonly string _macAddress;
        /// <summary>
        /// MAC-адрес устройства
        /// </summary>
        public string MacAddress { get { return _macAddress; } }

        /// <summary>
        /// Optional; null when the found device is reported without web-service details.
        /// </summary>
        private readonly OnvifInfo _onvifInfo;
        /// <summary>
        /// Информация о вебсервисах устройства
        /// </summary>
        public OnvifInfo OnvifInfo { get { return _onvifInfo; } }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="vendorId">Идентификатор вендора устройства</param>
        /// <param name="ipAddress">IP-Адрес устройства</param>
        /// <param name="port">Порт устройства</param>
        /// <param name="deviceType">Тип устройства</param>
        /// <param name="serialNo">Серийный номер устройства</param>
        /// <param name="macAddress">MAC-адрес устройства</param>
        /// <param name="onvifInfo">Информация о вебсервисах устройства</param>
        public DeviceSearchResult(int vendorId, string ipAddress, int port, string deviceType, string serialNo, string macAddress, OnvifInfo onvifInfo = null)
        {
            // All values are stored as reported by discovery; the address, port and MAC are not
            // validated.
            _vendorId = vendorId;
            _ipAddress = ipAddress;
            _port = port;
            _deviceType = deviceType;
            _serialNo = serialNo;
            _macAddress = macAddress;
            _onvifInfo = onvifInfo;
        }
    }
}
