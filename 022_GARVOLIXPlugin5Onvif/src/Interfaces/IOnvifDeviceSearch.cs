using GARVOLIX.PluginCore.Base.DeviceSearch;

namespace GARVOLIX.Plugin5.Onvif.Interfaces
{
    /// <summary>
    /// WS-Discovery search of ONVIF devices.
    /// </summary>
    public interface IOnvifDeviceSearch : IBaseDeviceSearch
    {
    }
}
