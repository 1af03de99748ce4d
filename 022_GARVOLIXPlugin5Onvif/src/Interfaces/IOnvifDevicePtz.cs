using GARVOLIX.PluginCore.Base.Ptz;

namespace GARVOLIX.Plugin5.Onvif.Interfaces
{
    /// <summary>
    /// PTZ control of ONVIF devices.
    /// </summary>
    public interface IOnvifDevicePtz : IBaseDevicePtz<string>
    {
    }
}
