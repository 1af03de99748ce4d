using GARVOLIX.PluginCore.Base.Alarm;

namespace GARVOLIX.Plugin5.Onvif.Interfaces
{
    /// <summary>
    /// Alarm (event) listening of ONVIF devices; sessions are keyed by string.
    /// </summary>
    public interface IOnvifDeviceAlarm : IBaseDeviceAlarm<string>
    {
    }
}
