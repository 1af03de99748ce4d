using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin4.Xm.Streams
{
    /// <summary>
    /// One live SDK preview of an XM channel.
    /// </summary>
    interface IXmStream : IBaseStream<int>
    {
    }
}
