/*
 * Reads and changes ONVIF device management settings: identity, network ports, MAC address, user
 * accounts and the clock. Every public method first resolves a device client, either from the
 * stored device service URL or, when that is blank, from the address and port through ServiceCore.
 * It then makes one or more calls on that client. Settings come in and go out as string
 * dictionaries keyed by SettingsKeys, and missing input keys are read as null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using GARVOLIX.Plugin5.DeviceManagement;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Settings;

namespace GARVOLIX.Plugin5.Onvif.Core
{
    internal class DeviceService : BaseService
    {
        /// <summary>
        /// One ServiceCore per DeviceService, used both for URL discovery and for client creation.
        /// </summary>
        private readonly ServiceCore _serviceCore = new ServiceCore();

        public void GetDeviceInformation(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, out string model, out string version, out string serial, out string hardwareId)
        {
            var deviceClient = GetDeviceClient(deviceInfo, autorizationInfo);
            deviceClient.GetDeviceInformation(out model, out version, out serial, out hardwareId);
        }

        public void GetNetworkProtocols(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, ref int httpPort, ref int rtspPort)
        {
            var deviceClient = GetDeviceClient(deviceInfo, autorizationInfo);
            var protocols = deviceClient.GetNetworkProtocols();
            // The ref ports keep the caller's values unless the device reports a positive port;
            // for example, protocols with HTTP on 80 and no RTSP set httpPort to 80 and leave
            // rtspPort as it was passed in.
            if (protocols.Any())
            {
                var httpProtocolPort = GetNetworkProtocol(protocols, NetworkProtocolType.HTTP);
                if (httpProtocolPort > 0)
                {
                    httpPort = httpProtocolPort;
                }
                var rtspProtocolPort = GetNetworkProtocol(protocols, NetworkProtocolType.RTSP);
                if (rtspProtocolPort > 0)
                {
                    rtspPort = rtspProtocolPort;
                }
            }
        }

        public String GetMacAddress(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo)
        {
            var deviceClient = GetDeviceClient(deviceInfo, autorizationInfo);
            var interfaces = deviceClient.GetNetworkInterfaces();
            if (interfaces.Any())
            {
                // Only the first reported interface is read; no interfaces, or an interface
                // without Info, gives the fixed text below.
                var ni = interfaces.First();
                if (ni.Info != null)
                {
                    return ni.Info.HwAddress;
                }
            }

            return "unknown mac";
        }

        /// <summary>
        /// Создание пользователей устройства
        /// </summary>
        public void CreateOrUpdateUsers(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, IDictionary<string, string> settingsCollection, CancellationToken token)
        {
            var deviceClient = GetDeviceClient(deviceInfo, autorizationInfo);
            var action = ExtractValue(SettingsKeys.AccountAction, settingsCollection);
            // Any action other than CREATE or UPDATE, including a missing one, does nothing.
            switch (action)
            {
                case "CREATE":
                    var username = ExtractValue(SettingsKeys.UserName, settingsCollection);
                    var newPassword = ExtractValue(SettingsKeys.UserNewPassword, settingsCollection);

                    var user = new User
                    {
                        Username = username,
                        Password = newPassword,
                        UserLevel = UserLevel.Administrator // всегда назначаем права "Администратор"
                    };
                    deviceClient.CreateUsers(new[] { user });
                    break;
                case "UPDATE":
                    username = ExtractValue(SettingsKeys.UserName, settingsCollection);
                    newPassword = ExtractValue(SettingsKeys.UserNewPassword, settingsCollection);
                    // ищем в устройстве пользователя с таким логином
                    var users = deviceClient.GetUsers();
                    // The login match is ordinal and case-sensitive.
                    var foundUser = users.FirstOrDefault(u => u.Username.Equals(username));
                    if (foundUser == null)
                    {
                        // An unknown login stops the update with an error instead of calling
                        // SetUser.
                        throw new Exception(string.Format(PluginResource.NoUserFoundWithLogin, username));
                    }
                    // The user object read from the device is sent back with only its password
                    // replaced, so its level and other fields stay as the device reported them.
                    foundUser.Password = newPassword;
                    deviceClient.SetUser(new[] { foundUser });
                    break;
            }
        }
        
        /// <summary>
        /// The device's users, each login followed by ';'.
        /// </summary>
        public Dictionary<string, string> GetUsers(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo)
        {
            var users = GetDeviceClient(deviceInfo, autorizationInfo).GetUsers();
            // For users admin and guest the value is admin;guest; with a trailing separator; no
            // users give an empty string.
            return new Dictionary<string, string> { { SettingsKeys.UserList, string.Concat(users.Select(user => user.Username + ";")) } };
        }

        /// <summary>
        /// The device's clock (its local time, else its UTC time) and whether it keeps time by NTP.
        /// </summary>
        public Dictionary<string, string> GetTime(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo)
        {
            var systemDateAndTime = GetDeviceClient(deviceInfo, autorizationInfo).GetSystemDateAndTime();
            var clock = systemDateAndTime.LocalDateTime ?? systemDateAndTime.UTCDateTime;
            // The DateTime is built without a Kind, so the strings show the device's fields as
            // given, with no conversion.
            var time = new System.DateTime(clock.Date.Year, clock.Date.Month, clock.Date.Day, clock.Time.Hour, clock.Time.Minute, clock.Time.Second);
            return new Dictionary<string, string>
            {
                { SettingsKeys.Date, time.ToString("dd.MM.yyyy") },
                { SettingsKeys.Time, time.ToString("HH:mm:ss") },
                { SettingsKeys.NtpEnable, systemDateAndTime.DateTimeType == SetDateTimeType.NTP ? "1" : "0" }
            };
        }

        /// <summary>
        /// Обновление времени на устройсте вручную или по NTP
        /// </summary>
        public void UpdateTime(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo, IDictionary<string, string> settingsCollection, CancellationToken token)
        {
            var deviceClient = GetDeviceClient(deviceInfo, autorizationInfo);
            var action = ExtractValue(SettingsKeys.TimeAction, settingsCollection);

            switch (action)
            {
                case "CLIENT":
                    //меняем время устройства по компьютеру клиента
                    var dateValue = ExtractValue(SettingsKeys.Date, settingsCollection);
                    System.DateTime date;
                    // The date is first tried as dd.MM.yyyy in the invariant culture, then through
                    // Convert.ToDateTime, which uses the current culture and throws if neither
                    // format fits.
                    if (!System.DateTime.TryParseExact(dateValue, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                        date = Convert.ToDateTime(dateValue);
                    // The client date and time are treated as local and converted to UTC; for
                    // example, 10:00 on a machine at UTC+3 becomes 07:00, and the date moves back
                    // a day when the shift crosses midnight.
                    var time = date.Date.Add(Convert.ToDateTime(ExtractValue(SettingsKeys.Time, settingsCollection)).TimeOfDay).ToUniversalTime();  //конвертируем 
                    date = time;
                    // The device's own date-time structure is fetched and its UTC fields are
                    // overwritten, so the device's time zone is sent back unchanged.
                    var systemDateTime = deviceClient.GetSystemDateAndTime();
                    systemDateTime.UTCDateTime.Date.Year = date.Year;
                    systemDateTime.UTCDateTime.Date.Month = date.Month;
                    systemDateTime.UTCDateTime.Date.Day = date.Day;
                    systemDateTime.UTCDateTime.Time.Hour = time.Hour;
                    systemDateTime.UTCDateTime.Time.Minute = time.Minute;
                    systemDateTime.UTCDateTime.Time.Second = time.Second;
                    // Manual mode tells the device to take the given UTC time; the true flag is
                    // the daylight-saving argument.
                    deviceClient.SetSystemDateAndTime(SetDateTimeType.Manual, true, systemDateTime.TimeZone, systemDateTime.UTCDateTime);
                    break;
                case "NTP":
                    //меняем время с сервера NTP
                    var host = ExtractValue(SettingsKeys.NtpServer, settingsCollection);
                    var networkHosts = new[]
					{
						new NetworkHost
						{
							Type=NetworkHostType.IPv4,
							IPv4Address=host
						}
					};
                    var systemDateAndTime = deviceClient.GetSystemDateAndTime();
                    // The NTP server is set manually, not from DHCP, as an IPv4 host before the
                    // clock is switched to NTP mode.
                    deviceClient.SetNTP(false, networkHosts);
                    // The time zone and UTC time just read are passed back, so only the mode
                    // changes.
                    deviceClient.SetSystemDateAndTime(SetDateTimeType.NTP, false, systemDateAndTime.TimeZone, systemDateAndTime.UTCDateTime);
                    break;
            }
        }

        private DeviceClient GetDeviceClient(DeviceInfo deviceInfo, AutorizationInfo autorizationInfo)
        {
            var deviceServiceUrl = deviceInfo.OnvifInfo.UrlDeviceService;
            // A blank stored URL, including one that is only whitespace, falls back to discovery
            // from the address and port.
            if (string.IsNullOrWhiteSpace(deviceServiceUrl))
            {
                deviceServiceUrl = _serviceCore.GetDeviceServiceUrl(deviceInfo.Ip, deviceInfo.Port);
            }
            return _serviceCore.GetDeviceClient(deviceServiceUrl, autorizationInfo.Login, autorizationInfo.Password);
        }

        private int GetNetworkProtocol(NetworkProtocol[] protocols, NetworkProtocolType protocolType)
        {
            var protocol = protocols.FirstOrDefault(p => p.Name == protocolType);
            if (protocol != null)
            {
                // The first port listed for the first matching protocol is used; an empty port
                // list gives 0, which callers treat as unknown.
                return protocol.Port.FirstOrDefault();
            }
            return 0;
        }
        
        private string ExtractValue(string key, IDictionary<string, string> settings)
        {
            string ret;
            // A missing key leaves ret null, so callers receive null instead of an exception.
            settings.TryGetValue(key,out ret);
            return ret;
        }
    }
}
