using GARVOLIX.PluginCore.Base.Streams;
namespace GARVOLIX.Plugin1.Dahua.Streams
{
    /// <summary>
    /// One live SDK real play of a Dahua channel.
    /// </summary>
    internal interface IDahuaStream : IBaseStream<int>
    {
    }
}
