using GARVOLIX.PluginCore.Base.Streams;

namespace GARVOLIX.Plugin3.Sunell.Streams
{
    /// <summary>
    /// All holding comes from the base holder; bound as a singleton.
    /// </summary>
    class SunellStreamHolder : BaseStreamHolder<int, ISunellStream>, ISunellStreamHolder
    {
    }
}
