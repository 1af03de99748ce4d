using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin4.Xm.Streams
{
    /// <summary>
    /// Live streams of XM devices.
    /// </summary>
    interface IXmDeviceStream : IBaseDeviceStream<int>
    {
    }
}
