using GARVOLIX.PluginCore.Base.Ptz;

namespace GARVOLIX.Plugin3.Sunell.Ptz {
  /// <summary>
  /// All PTZ behaviour comes from BaseDevicePtz; this class only binds it to int session ids.
  /// </summary>
  internal class SunellDevicePtz : BaseDevicePtz<int>, ISunellDevicePtz {
  }
}
