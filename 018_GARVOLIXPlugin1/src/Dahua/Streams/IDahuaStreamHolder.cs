using GARVOLIX.PluginCore.Base.Streams;
namespace GARVOLIX.Plugin1.Dahua.Streams
{
    /// <summary>
    /// The live Dahua streams that are running.
    /// </summary>
    internal interface IDahuaStreamHolder : IBaseStreamHolder<int, IDahuaStream>
    {
    }
}
