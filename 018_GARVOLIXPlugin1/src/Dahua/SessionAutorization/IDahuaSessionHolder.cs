using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin1.Dahua.SessionAutorization
{
    /// <summary>
    /// Open Dahua SDK logins by session key.
    /// </summary>
    internal interface IDahuaSessionHolder : IBaseSessionHolder<IDahuaSessionAutorization, int>
    {
    }
}
