using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.Streams
{
    /// <summary>
    /// Holds the open HikVision streams.
    /// </summary>
    interface IHikVisionStreamHolder : IBaseStreamHolder<HikSessionId, IHikVisionStream>
    {
    }
}
