/*
 * Discovers XM devices on the network with a single SearchDevice call into an unmanaged buffer
 * sized for 1000 config structs, then turns each filled struct into a DeviceSearchResult raised
 * through RaiseOnFindDevice. The search finishes inside StartInternal, which returns false after
 * logging any exception, cancellation included; StopInternal therefore has nothing to stop.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.SdkWrapper.XM;
using GARVOLIX.Plugin4.XM.Interfaces;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin4.XM.Search
{
    public class XmDeviceSearch : BaseDeviceSearch, IXmDeviceSearch
    {
        protected override bool StartInternal(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction,
            CancellationToken token)
        {
            try
            {
                StartSearchInternal(token);

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);
                return false;
            }
        }

        protected override void StopInternal()
        {
            
        }

        private void StartSearchInternal(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var iMaxDevices = 1000;
            var structSize = Marshal.SizeOf(typeof (SdkConfigNetCommonV2));
            // Room for at most 1000 device structs.
            var lpConfigBuf = Marshal.AllocHGlobal(structSize*iMaxDevices);
            var lpConfigBufStart = lpConfigBuf;
            // Zeroes the first struct-sized block of the buffer.
            MemoryHelper.ZeroMemory(lpConfigBuf, structSize);

            try
            {
                int bufsize;
                // bufsize receives the number of bytes the SDK filled.
                XmClient.SearchDevice(lpConfigBuf, iMaxDevices*structSize, out bufsize);

                cancellationToken.ThrowIfCancellationRequested();

                // Device count from bytes, e.g. a bufsize of 3*structSize gives 3 devices.
                var devSum = bufsize/structSize;
                for (var index = 0; index < devSum; index++)
                {
                    var struBuf = (SdkConfigNetCommonV2) Marshal.PtrToStructure(lpConfigBuf, typeof (SdkConfigNetCommonV2));
                    lpConfigBuf = IntPtr.Add(lpConfigBuf, structSize);

                    var vendorId =  VendorId;
                    var ip = struBuf.HostIP.ToString();
                    var port = struBuf.TCPPort;
                    var type = Converters.XmDeviceTypeConverter.ConvertToDeviceType(struBuf.Device_Type).ToString();
                    // Cuts each char array at its first NUL, e.g. "ABC\0\0" becomes "ABC".
                    var sn =  new string(struBuf.sSn).Split('\0')[0];
                    var mac = new string(struBuf.sMac).Split('\0')[0];
                    

                    var deviceSearchResult = new DeviceSearchResult(vendorId, ip, port, type, sn, mac);

                    RaiseOnFindDevice(deviceSearchResult);

                    // Checked after each device; the throw is caught by StartInternal, which
                    // returns false.
                    cancellationToken.ThrowIfCancellationRequested();
                }

                lpConfigBuf = IntPtr.Subtract(lpConfigBuf, structSize*devSum);
            }
            finally
            {
                // Frees through the saved start address, since lpConfigBuf has been moved.
                Marshal.FreeHGlobal(lpConfigBufStart);
            }
        }

        protected override int VendorId {
            get { return (int)Vendor.Xm; }
        }
    }
}
