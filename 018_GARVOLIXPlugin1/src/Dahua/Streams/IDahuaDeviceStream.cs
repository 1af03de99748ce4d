using GARVOLIX.PluginCore.Base.Streams;
namespace GARVOLIX.Plugin1.Dahua.Streams
{
    /// <summary>
    /// Starts and stops the live streams of Dahua devices.
    /// </summary>
    internal interface IDahuaDeviceStream : IBaseDeviceStream<int>
    {
    }
}
