using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin1.Dahua.SessionAutorization
{
    /// <summary>
    /// One SDK login of a Dahua device.
    /// </summary>
    internal interface IDahuaSessionAutorization : IBaseSessionAutorization<int>
    {
    }
}
