using System.Threading;
using GARVOLIX.PluginCore.Base.Ptz;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Exceptions;
using GARVOLIX.PluginCore.Info.Ptz;

namespace GARVOLIX.Plugin3.Sunell.Ptz {
  /// <summary>
  /// Binds BaseDevicePtz to int session ids. The Sunell SDK gives this plug-in no PTZ commands and
  /// the settings part reports PTZ as disabled, so every operation is refused with an error that
  /// BaseDevicePtz turns into a failed result.
  /// </summary>
  internal class SunellDevicePtz : BaseDevicePtz<int>, ISunellDevicePtz {
    protected override void SetPtzPresetInternal(ISessionStartResult<int> sessionStartResult, PtzPresetInfo ptzInfo, CancellationToken token) {
      throw PtzNotSupported();
    }

    protected override void SetPtzTourInternal(ISessionStartResult<int> sessionStartResult, PtzTourInfo ptzInfo, CancellationToken token) {
      throw PtzNotSupported();
    }

    protected override void SetPtzLineScanInternal(ISessionStartResult<int> sessionStartResult, PtzLineScanInfo ptzInfo, CancellationToken token) {
      throw PtzNotSupported();
    }

    protected override void SetMoveOperationInternal(ISessionStartResult<int> sessionStartResult, PtzMoveOperationInfo ptzInfo, CancellationToken token) {
      throw PtzNotSupported();
    }

    private static BusinessLogicException PtzNotSupported() {
      return new BusinessLogicException(PluginResource.SunellDeviceSettings_DeviceDoesNotSupportFeature);
    }
  }
}
