/*
 * Runs the Sunell SDK's device searcher and reports each device it finds to the base search class.
 * SetHandle must supply the client handle first, because start, stop and the callback all use it.
 * The handle is static, so every instance shares the last value set. StartInternal configures the
 * searcher and registers SearchDevicesCb as a native callback, which turns each reported device
 * into a DeviceSearchResult.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.Plugin3.Sunell.Interfaces;
using GARVOLIX.SdkWrapper.Sunell;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin3.Sunell.Search {
  public class SunellSearch : BaseDeviceSearch, ISunellDeviceSearch {
    private const byte FiltrateRepeatedIpAddress = 1;
    #region Overrides of BaseDeviceSearch

    protected override int VendorId => (int)Vendor.Sunell;

    #endregion

    #region Implementation of ISunellDeviceSearch

    public void SetHandle(int cmsHandle) {
      _cmsHandle = cmsHandle;
    }

    #endregion

    #region Overrides of BaseDeviceSearch

    protected override bool StartInternal(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, CancellationToken token) {
      try {
        // The delegate is kept in a field and passed to GCHandle.Alloc so the garbage collector
        // can't reclaim it while native code holds its function pointer.
        _cbSearchDevices = SearchDevicesCb;

        SunellClient.DeviceSearcherSetDeviceFilterFlag(_cmsHandle, FiltrateRepeatedIpAddress);
        SunellClient.DeviceSearcherSetListenAddr(_cmsHandle, startInfo.Ip);
        GCHandle.Alloc(_cbSearchDevices);
        _cbSearchDevicesPtr = Marshal.GetFunctionPointerForDelegate(_cbSearchDevices);
        SunellClient.DeviceSearcherSetDeviceInfoCallback(_cmsHandle, _cbSearchDevicesPtr);
        SunellClient.DeviceSearcherStart(_cmsHandle);
        return true;
      } catch (Exception ex) {
        _logger.Error(ex.Message);
        _logger.Error(ex.StackTrace);
        return false;
      }
    }

    protected override void StopInternal() {
      SunellClient.DeviceSearcherStop(_cmsHandle);
    }

    #endregion

    #region Device Searches

    public int SearchDevicesCb(int cmsHandle, NetVideoDeviceInfo netVideoDeviceInfo, nint dwUser) {
      // LocalIp becomes the address, ControlPort the port, DeviceType its text form and DeviceId
      // the id; the last two arguments are an empty string and null.
      var serchDeviceResult = new DeviceSearchResult(
        VendorId,
        netVideoDeviceInfo.LocalIp,
        (int)netVideoDeviceInfo.ControlPort,
        $"{netVideoDeviceInfo.DeviceType}",
        netVideoDeviceInfo.DeviceId,
        string.Empty,
        null);

      RaiseOnFindDevice(serchDeviceResult);
      return 0;
    }
    #endregion

    #region CallBack functions


    private static int _cmsHandle;
    private FSearchDevices _cbSearchDevices;
    private nint _cbSearchDevicesPtr;
    #endregion
  }
}
