using GARVOLIX.PluginCore.Base.Streams;
namespace GARVOLIX.Plugin3.Sunell.Streams
{
    /// <summary>
    /// Starts, stops and shares the live streams of Sunell devices.
    /// </summary>
    interface ISunellDeviceStream : IBaseDeviceStream<int>
    {
    }
}
