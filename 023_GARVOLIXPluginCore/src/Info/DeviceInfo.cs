using System;
using GARVOLIX.PluginCore.Helpers;

namespace GARVOLIX.PluginCore.Info
{
    /// <summary>
    /// Информация об устройстве.
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        /// <summary>
        /// Объект содержащий параметры авторизации.
        /// </summary>
        public AutorizationInfo AutorizationInfo { get; private set; }

        /// <summary>
        /// Глобальный уникальный идентификатор устройства.
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Ip адрес устройства.
        /// </summary>
        public string Ip { get; private set; }

        /// <summary>
        /// Порт устройства.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// Доменное имя устройства.
        /// </summary>
        public string DomainName { get; private set; }

        /// <summary>
        /// Серийные номер устройства.
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Объект содержащий параметры онвиф.
        /// </summary>
        public OnvifInfo OnvifInfo { get; private set; }

        /// <summary>
        /// True - если устройство является регистратором, иначе false
        /// </summary>
        public bool IsRegistrator { get; private set; }

        /// <summary>
        /// Информация об устройстве.
        /// </summary>
        /// <param name="autorizationInfo">
        /// Объект содержащий параметры авторизации.
        /// </param>
        /// <param name="guid">
        /// Глобальный уникальный идентификатор устройства.
        /// </param>
        /// <param name="ip">
        /// Ip адрес устройства.
        /// </param>
        /// <param name="port">
        /// Порт устройства.
        /// </param>
        /// <param name="domainName">
        /// Доменное имя устройства.
        /// </param>
        /// <param name="serialNumber">
        /// Серийные номер устройства.
        /// </param>
        /// <param name="isRegistrator">
        /// True - если устройство является регистратором, иначе false
        /// </param>
        public DeviceInfo(AutorizationInfo autorizationInfo, Guid guid, string ip, int port,
                          string domainName, string serialNumber, bool isRegistrator)
        {
            // The checks run in this order. A null autorizationInfo throws ArgumentException. Then
            // Guid.Empty, and then a null or empty ip, throw ArgumentNullException. Port,
            // domainName and serialNumber are not checked, so port 0 is accepted.
            autorizationInfo.ThrowIfArgumentIsNull("autorizationInfo is null");
            guid.ThrowIfArgumentIsNull("guid is null");
            ip.ThrowIfArgumentIsNull("ip is null");

            AutorizationInfo = autorizationInfo;
            Guid = guid;
            Ip = ip;
            Port = port;
            DomainName = domainName;
            SerialNumber = serialNumber;
            IsRegistrator = isRegistrator;
        }

        /// <summary>
        /// Информация об устройстве.
        /// </summary>
        /// <param name="autorizationInfo">
        /// Объект содержащий параметры авторизации.
        /// </param>
        /// <param name="onvifInfo">
        /// Объект содержащий параметры онвиф.
        /// </param>
        /// <param name="guid">
        /// Глобальный уникальный идентификатор устройства.
        /// </param>
        /// <param name="ip">
        /// Ip адрес устройства.
        /// </param>
        /// <param name="port">
        /// Порт устройства.
        /// </param>
        /// <param name="domainName">
        /// Доменное имя устройства.
        /// </param>
        /// <param name="serialNumber">
        /// Серийные номер устройства.
        /// </param>
        /// <param name="isRegistrator">
        /// True - если устройство является регистратором, иначе false
        /// </param>
        public DeviceInfo(AutorizationInfo autorizationInfo, OnvifInfo onvifInfo, Guid guid, string ip, int port,
                          string domainName, string serialNumber, bool isRegistrator)
            : this(autorizationInfo, guid, ip, port, domainName, serialNumber, isRegistrator)
        {
            // The chained constructor runs first, so its checks fire before onvifInfo is checked.
            // With the other constructor, OnvifInfo stays null.
            onvifInfo.ThrowIfArgumentIsNull("onvifInfo is null");

            OnvifInfo = onvifInfo;
        }

        public override bool Equals(object obj)
        {
            var o = obj as DeviceInfo;
            if (o == null)
            {
                return false;
            }

            // Identity is Guid, Ip, Port and SerialNumber only. AutorizationInfo, DomainName,
            // OnvifInfo and IsRegistrator are ignored, so a device with changed credentials still
            // equals the old one. The static string.Equals accepts a null SerialNumber.
            return Guid == o.Guid &&
                   string.Equals(Ip, o.Ip, StringComparison.OrdinalIgnoreCase) &&
                   Port == o.Port &&
                   string.Equals(SerialNumber, o.SerialNumber, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Ip is never null here, because both constructors reject it. SerialNumber is not part
            // of the hash.
            return Guid.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(Ip) ^ Port.GetHashCode() ^ GetType().GetHashCode();
        }

        public override string ToString()
        {
            // Produces "Ip:Port", so port 8000 gives an address followed by ":8000". Credentials
            // and DomainName are not included.
            return string.Format("{0}:{1}", Ip, Port);
        }
    }
}
