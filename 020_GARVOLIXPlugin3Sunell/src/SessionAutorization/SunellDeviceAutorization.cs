/*
 * Binds the base device authorization to Sunell's session holder and session type. A device may
 * connect with credentials only when both login and password are non-empty. AutoCloseSessionId
 * closes every session the holder has registered for a given IP and port.
 */
using GARVOLIX.PluginCore.Base.SessionAutorization;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin3.Sunell.SessionAutorization {
  internal sealed class SunellDeviceAutorization : BaseDeviceAutorization<ISunellSessionHolder, ISunellSessionAutorization, int>, ISunellDeviceAutorization {
    #region Constructors

    public SunellDeviceAutorization(ISunellSessionHolder autorizationHolder)
      : base(autorizationHolder) { }

    #endregion

    #region Overrides of BaseDeviceAutorization

    protected override int VendorId => (int)Vendor.Sunell;

    protected override bool CanConnectingWithAutorization(DeviceInfo deviceInfo) {
      return !string.IsNullOrEmpty(deviceInfo.AutorizationInfo.Login)
          && !string.IsNullOrEmpty(deviceInfo.AutorizationInfo.Password);
    }

    #endregion

    public void AutoCloseSessionId(string ip, ushort port) {
      var keys = _autorizationHolder.GetKeysBySessionId(ip, port);
      AutoCloseSession(keys);
    }
  }
}
