/*
 * Connects to a camera or recorder of one of four vendors, and runs network discovery across all
 * of them. GetDevice either uses the factory already set in the search info or calls SearchDevice.
 * SearchDevice picks a first vendor from the port or the vendor id, then falls back to each
 * remaining factory in list order until one connects. TestDevice is the single point that creates
 * a device, and it fills in default credentials. StartSearchDevices and StopSearchDevices fan out
 * to every factory's implementor, and every discovery result is re-raised through the NewDevice
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.SdkEntities.DeviceOriented.Dahua;
using GARVOLIX.SdkEntities.DeviceOriented.HikVision;
using GARVOLIX.SdkEntities.DeviceOriented.Sunell;
using GARVOLIX.SdkEntities.DeviceOriented.XM;
using GARVOLIX.SdkWrapper;

namespace GARVOLIX.SdkEntities.DeviceOriented
#pragma warning restore 1591
{
    /// <summary>
    /// 具体设备管理类
    /// </summary>
    public sealed class DeviceManager : Singleton<DeviceManager>, IDeviceSearch 
    {
        /// <summary>
        /// Well-known ports that SearchDevice uses to guess the vendor. A port matching one of
        /// these takes priority over the vendorId argument.
        /// </summary>
        internal const int DahuaDefaultPort = 37777;
        internal const int HikDefaultPort = 8000;
        internal const int SunellDefaultPort = 30001;
        internal const int XmDefaultPort = 34567;
        /// <summary>
        /// Vendor ids accepted by GetDevice. They are consulted only when the port matches none of
        /// the default ports.
        /// </summary>
        internal const int DahuaId = 1;
        internal const int HikId = 2;
        internal const int SunellId = 3;
        internal const int XmId = 4;

        private const string DefaultUserName = "admin";
        private const string DefaultPassword = "admin";

        /// <summary>
        /// Fallback order for SearchDevice and the set of vendors searched by StartSearchDevices:
        /// Dahua, Sunell, Hik, then Xm.
        /// </summary>
        private readonly IEnumerable<VendorFactory> _vendorFactories = new List<VendorFactory>
            {
                DahuaFactory.Instance,
                SunellFactory.Instance,
                HikFactory.Instance,
                XmFactory.Instance
            };

        
        private DeviceManager()
        {
        }
       
        /// <summary>
        /// Событие возникающее при обнаружении(также в результате тестирования) нового устройства
        /// </summary>
        public event EventHandler<SearchDevicesEventArgs> NewDevice;

        /// <summary>
        /// Метод подключает устройство по параметрам
        /// </summary>
        /// <param name="deviceSearchInfo">структура с параметрами подключения</param>
        /// <returns>подключенное устройство. В случае ошибки подключения будет сгенерированно исключение</returns>
        public IDevice GetDevice(DeviceSearchInfo deviceSearchInfo)
        {
            // Vendor id 0 means there is no vendor hint, so only the port can select a first
            // vendor.
            return GetDevice(deviceSearchInfo, 0);

        }

        /// <summary>
        /// Метод подключает устройство по параметрам
        /// </summary>
        /// <param name="deviceSearchInfo">структура с параметрами подключения</param>
        /// <param name="vendorId">id производителя(учитывается только в случае если IpAddress является доменом, значения параметра:1-Dahua, 2-Hik, 3-Sunell, 4-Xm)</param>
        /// <returns>подключенное устройство. В случае ошибки подключения будет сгенерированно исключение</returns>
        public IDevice GetDevice(DeviceSearchInfo deviceSearchInfo, int vendorId)
        {
            // A preset factory skips all guessing. A failure from TestDevice then propagates
            // unchanged, without the fallback or the exception wrapping done in SearchDevice.
            if (deviceSearchInfo.Factory == null)
            {
                return SearchDevice(deviceSearchInfo, vendorId);
            }
            else
            {
                return TestDevice(deviceSearchInfo.Factory, deviceSearchInfo);
            }
        }


        private Device SearchDevice(DeviceSearchInfo deviceSearchInfo, int vendorId = 0)
        {
            VendorFactory vendorFactory = null;
            // Example: port 8000 selects Hik. Port 9000 matches no case and leaves the factory
            // null for the vendor id switch below.
            switch (deviceSearchInfo.Port)
            {
                case DahuaDefaultPort:
                    vendorFactory = DahuaFactory.Instance;
                    break;
                case HikDefaultPort:
                    vendorFactory = HikFactory.Instance;
                    break;
                case SunellDefaultPort:
                    vendorFactory = SunellFactory.Instance;
                    break;
                case XmDefaultPort:
                    vendorFactory = XmFactory.Instance;
                    break;
            }

            // Ids outside 1 to 4 leave the factory null, and then all four vendors are tried in
            // list order.
            if (vendorFactory == null && vendorId > 0)
            {
                switch (vendorId)
                {
                    case DahuaId:
                        vendorFactory = DahuaFactory.Instance;
                        break;
                    case HikId:
                        vendorFactory = HikFactory.Instance;
                        break;
                    case SunellId:
                        vendorFactory = SunellFactory.Instance;
                        break;
                    case XmId:
                        vendorFactory = XmFactory.Instance;
                        break;
                }
            }

            
            Device device;
            
            // пытаемся подключиться к устройствам, вендор которых определен по параметрам подключения
            // в случае неудачи пытаемся на авось подключиться со всеми остальными
            if(vendorFactory != null)
            {
                // An authentication failure ends the search at once as
                // EntitiesDeviceAuthenticationException. Any other wrapper failure falls through
                // to the remaining vendors.
                try
                {
                    device = TestDevice(vendorFactory, deviceSearchInfo);
                    return device;
                }
                catch (GarvolixVssSdkWrapperAuthenticationException ex)
                {
                    throw new EntitiesDeviceAuthenticationException(ex.Message, ex, deviceSearchInfo.IpAddress, deviceSearchInfo.Port);
                }
                catch (GarvolixVssSdkWrapperException)
                {
                }
            }

            // Except removes the vendor already tried. When none was chosen, the excluded list
            // holds only null, so all four factories are tried. Example: if port 8000 fails on
            // Hik, Dahua, Sunell and Xm are tried next, in that order.
            foreach (var testVendorFactory in _vendorFactories.Except(new List<VendorFactory> {vendorFactory}))
            {
                // Only network failures move on to the next factory. Other wrapper exceptions
                // leave the loop and reach the caller unwrapped.
                try
                {
                    device = TestDevice(testVendorFactory, deviceSearchInfo);
                    return device;
                }
                catch (GarvolixVssSdkWrapperAuthenticationException ex)
                {
                    throw new EntitiesDeviceAuthenticationException(ex.Message, ex, deviceSearchInfo.IpAddress, deviceSearchInfo.Port);
                }
                catch (GarvolixVssSdkWrapperNetworkException)
                {
                }
            }

            // Reached only when every attempted factory failed without an authentication error.
            throw new EntitiesDeviceNotExistException(deviceSearchInfo.IpAddress, deviceSearchInfo.Port);
        }


        /// <summary>
        /// A null user name or password is replaced by the default constants, and the device is
        /// created with an empty Guid.
        /// </summary>
        private static Device TestDevice(VendorFactory factory, DeviceSearchInfo deviceSearchInfo)
        {
            return factory.CreateDevice(deviceSearchInfo.IpAddress, deviceSearchInfo.Port, deviceSearchInfo.UserName ?? DefaultUserName, deviceSearchInfo.Password ?? DefaultPassword, Guid.Empty);
        }

        /// <summary>
        /// Метод начинает поиск устройства в локальной иии глобальной сети
        /// </summary>
        /// <param name="localIp">ip-адрес сетевого интерфейса для поиска устройств</param>
        public void StartSearchDevices(string localIp = null)
        {
            // Every factory gets the same OnNewDevice callback, so results from all vendors arrive
            // through the one NewDevice event. localIp is passed on unchanged, null included.
            foreach (var factory in _vendorFactories)
            {
                factory.Imp.StartSearchDevices(OnNewDevice, localIp);
            }
        }

        /// <summary>
        /// Метод останавливает поиск устройств
        /// </summary>
        public void StopSearchDevices()
        {
            foreach (var factory in _vendorFactories)
            {
                factory.Imp.StopSearchDevices();
            }
        }

        private void OnNewDevice(SearchDevicesEventArgs e)
        {
            // The delegate is copied to a local, so an unsubscribe on another thread between the
            // null check and the call cannot lead to invoking null.
            var handler = NewDevice;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
