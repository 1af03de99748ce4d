/*
 * Drives the Sunell SDK's network device search through SunellClient. The first start creates a
 * CMS handle and also sets the filter flag, the local listen address and the result callback;
 * later starts only restart the search on the same handle. Each device found is reported to
 * SearchDevicesCb, which writes its local IP to the console.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using GARVOLIX.SdkWrapper.Sunell;

namespace GARVOLIX.SdkEntities.DeviceOriented.Sunell
{
    public class SunnelDeviceSearcher
    {
        FSearchDevices _cbSearchDevices;
        bool _searchListnerIsSet;
        int _cmsHandle;
        private IntPtr _cbSearchDevicesPtr;
        private bool _isCmsHandleSet;
        int _searchCount;

        /// <summary>
        /// Returns the first IPv4 address of this host, or an empty string when it has none.
        /// </summary>
        private string GetLocalIpAddress()
        {
            string localIP = "";
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                    break;
                }
            }
            return localIP;
        }

        public void StartSearchDevices()
        {
            if(!_isCmsHandleSet)
            {
                // The handle is created once and reused by every later start and stop.
                _cmsHandle = SunellClient.CmsInit();
                _isCmsHandleSet = true;
            }
            if (!_searchListnerIsSet)
            {
                _searchListnerIsSet = true;
                _cbSearchDevices = SearchDevicesCb;
                SunellClient.DeviceSearcherSetDeviceFilterFlag(_cmsHandle, 0x0);
                SunellClient.DeviceSearcherSetListenAddr(_cmsHandle, GetLocalIpAddress());
                // The GCHandle and the _cbSearchDevices field keep the delegate alive while native
                // code holds the function pointer taken from it.
                var gcSafetyHandler = GCHandle.Alloc(_cbSearchDevices);
                _cbSearchDevicesPtr = Marshal.GetFunctionPointerForDelegate(_cbSearchDevices);
                SunellClient.DeviceSearcherSetDeviceInfoCallback(_cmsHandle, _cbSearchDevicesPtr);
            }
            // The counter numbers each start in the console output.
            Console.WriteLine("Before start #{0}", ++_searchCount);
            SunellClient.DeviceSearcherStart(_cmsHandle);
            Console.WriteLine("After start");
           
        }

        /// <summary>
        /// Called by the SDK through the registered function pointer for each device found; only
        /// the device's local IP is used.
        /// </summary>
        private int SearchDevicesCb(int cmsHandle, NetVideoDeviceInfo netVideoDeviceInfo, IntPtr dwUser)
        {
            Console.WriteLine(netVideoDeviceInfo.LocalIp);
            return 0;
        }

        public void StopSearchDevices()
        {
            Console.WriteLine("Before stop");
            // Stops the search on the shared CMS handle; the handle and the callback stay set for
            // a later start.
            SunellClient.DeviceSearcherStop(_cmsHandle);
            Console.WriteLine("After stop");
        }
    }
}
