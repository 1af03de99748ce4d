using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin4.Xm.Streams
{
    /// <summary>
    /// Holds the open XM streams.
    /// </summary>
    interface IXmStreamHolder : IBaseStreamHolder<int, IXmStream>
    {
    }
}
