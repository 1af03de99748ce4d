using GARVOLIX.PluginCore.Base.Settings.Holders;

namespace GARVOLIX.Plugin5.Onvif.Settings
{
    /// <summary>
    /// Cache of the last settings, device information and RTSP links read from ONVIF devices.
    /// </summary>
    public interface IOnvifSettingsHolder : IBaseSettingsHolder
    {
    }

    /// <summary>
    /// All behaviour comes from the generic base; bound as a singleton so every settings service
    /// shares one cache.
    /// </summary>
    internal class OnvifSettingsHolder : BaseSettingsHolder, IOnvifSettingsHolder
    {
    }
}
