/*
 * Runs a Dahua network device search and reports each device it finds. StartInternal registers
 * SearchDevicesCb with DhClient and keeps the returned handle. The SDK then calls SearchDevicesCb
 * for each device, and it filters the entries and raises found-device events through the base
 * class. StopInternal ends the search with the stored handle and clears the callback. Errors in
 * start or stop are logged and not rethrown.
 */
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.SdkWrapper.Dahua;
using System;
using System.Threading;
using GARVOLIX.Plugin1.Dahua.Interfaces;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin1.Dahua.Search
{
    public class DahuaDeviceSearch : BaseDeviceSearch, IDahuaDeviceSearch
    {
        /// <summary>
        /// Keeps the callback delegate referenced for as long as the search is running.
        /// StopInternal sets it to null in its finally block.
        /// </summary>
        private FSearchDevices _cbSearchDevices;
        /// <summary>
        /// This handle is only valid after a successful StartInternal. StopInternal passes it to
        /// StopSearchDevices.
        /// </summary>
        private int _searchHandle;

        protected override int VendorId => (int)Vendor.Dahua;

        protected override bool StartInternal(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, CancellationToken token)
        {
            try
            {
                _cbSearchDevices = SearchDevicesCb;
                _searchHandle = DhClient.StartSearchDevices(_cbSearchDevices, startInfo.Ip);

                return true;
            }
            catch(Exception e)
            {
                // A failed start is logged, and the base class gets false instead of an exception.
                _logger.Error(e.Message);
                _logger.Error(e.StackTrace);
                return false;
            }            
        }

        protected override void StopInternal()
        {
            try
            {
                DhClient.StopSearchDevices(_searchHandle);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                _logger.Error(e.StackTrace);
            }
            finally
            {
                _cbSearchDevices = null;
            }
        }

        private void SearchDevicesCb(DeviceNetInfoEx deviceNetInfoEx, IntPtr dwUser)
        {
            // Entries are skipped if they are not IPv4, have port 0, or report device type
            // "PC-NVR". Nothing is raised for them.
            if ((deviceNetInfoEx.ipVersion != 4) || (deviceNetInfoEx.port == 0) || (deviceNetInfoEx.deviceType == "PC-NVR")) return;

            // The detail type fills the model slot, and the last argument is null.
            var deviceInfo = new DeviceSearchResult(VendorId,
                deviceNetInfoEx.ipAddress, deviceNetInfoEx.port,
                deviceNetInfoEx.detailType, deviceNetInfoEx.serialNo, deviceNetInfoEx.mac, null);

            RaiseOnFindDevice(deviceInfo);
        }
    }
}
