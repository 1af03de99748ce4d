using GARVOLIX.PluginCore.Base.SessionAutorization;

namespace GARVOLIX.Plugin5.Onvif.Interfaces
{
    /// <summary>
    /// Session authorization of ONVIF devices; sessions are keyed by string.
    /// </summary>
    public interface IOnvifDeviceAutorization : IBaseDeviceAutorization<string>
    {
    }
}
