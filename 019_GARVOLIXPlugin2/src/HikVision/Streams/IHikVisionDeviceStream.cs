using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.Streams
{
    /// <summary>
    /// Live streams of HikVision devices.
    /// </summary>
    interface IHikVisionDeviceStream : IBaseDeviceStream<HikSessionId>
    {
    }
}
