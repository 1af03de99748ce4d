using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.Streams
{
    /// <summary>
    /// One live SDK preview of a HikVision channel.
    /// </summary>
    interface IHikVisionStream : IBaseStream<HikSessionId>
    {
    }
}
