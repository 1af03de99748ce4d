using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin5.Onvif.Interfaces
{
    /// <summary>
    /// Video streams of ONVIF devices.
    /// </summary>
    public interface IOnvifDeviceStream : IBaseDeviceStream<string>
    {
    }
}
