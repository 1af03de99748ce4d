using GARVOLIX.PluginCore.Base.Streams;
namespace GARVOLIX.Plugin3.Sunell.Streams
{
    /// <summary>
    /// One live SDK stream of a Sunell camera.
    /// </summary>
    interface ISunellStream : IBaseStream<int>
    {
    }
}
