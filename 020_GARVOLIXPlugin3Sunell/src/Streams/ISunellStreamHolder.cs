using GARVOLIX.PluginCore.Base.Streams;
namespace GARVOLIX.Plugin3.Sunell.Streams
{
    /// <summary>
    /// Holds the open Sunell streams by session.
    /// </summary>
    interface ISunellStreamHolder : IBaseStreamHolder<int, ISunellStream>
    {
    }
}
