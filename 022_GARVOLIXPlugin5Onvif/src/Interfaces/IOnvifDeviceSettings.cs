using GARVOLIX.PluginCore.Base.Settings;

namespace GARVOLIX.Plugin5.Onvif.Interfaces
{
    /// <summary>
    /// Settings, device information, PTZ information and RTSP links of ONVIF devices.
    /// </summary>
    public interface IOnvifDeviceSettings : IBaseDeviceSettings<string>
    {
    }
}
