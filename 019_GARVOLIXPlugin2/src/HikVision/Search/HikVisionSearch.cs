/*
 * Discovers HikVision devices on the network through SADP. Start registers a callback with
 * SadpClient. Each device reported to that callback becomes a search result tagged with the
 * HikVision vendor id and is raised through the base class event.
 */
using System;
using System.Threading;

using GARVOLIX.Plugin2.HikVision.Ptz;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;

using GARVOLIX.SdkWrapper.Hik.Sadp;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin2.HikVision.Search
{
    public class HikVisionSearch : BaseDeviceSearch, IHikVisionDeviceSearch
    {
        /// <summary>
        /// Holds the callback delegate from Start until Stop, so it stays referenced while
        /// SadpClient may still invoke it.
        /// </summary>
        private FDeviceSearch _cbDeviceSearch;
        protected override int VendorId
        {
            get { return (int)Vendor.HikVision; }
        }

        #region BaseDeviceSearch Members

        protected override bool StartInternal(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, CancellationToken token)
        {
            try
            {
                _cbDeviceSearch = SearchDevicesCb;

                SadpClient.Start(_cbDeviceSearch);

                return true;
            }
            catch (Exception ex)
            {
                // A failure to start is logged with its stack trace and reported as false rather
                // than rethrown.
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);
                return false;
            }
        }

        protected override void StopInternal()
        {
            SadpClient.Stop();
            // Cleared only after SadpClient.Stop returns, so the delegate stays referenced while
            // the search is still running.
            _cbDeviceSearch = null;
        }

        private void SearchDevicesCb(SadpDeviceInfo sadpDeviceInfo, IntPtr userData)
        {
            // The SADP port is cast to int, and no ONVIF details are attached because SADP
            // discovery does not provide them here.
            var result = new DeviceSearchResult(
                VendorId,
                sadpDeviceInfo.Ipv4Address,
                (int)sadpDeviceInfo.Port,
                deviceType: sadpDeviceInfo.DevDesc,
                serialNo: sadpDeviceInfo.SerialNo,
                macAddress: sadpDeviceInfo.Mac,
                onvifInfo: null
            );

            RaiseOnFindDevice(result);
        }

        #endregion
    }
}
