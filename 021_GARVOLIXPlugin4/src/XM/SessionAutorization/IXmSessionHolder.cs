using GARVOLIX.PluginCore.Base.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.SessionAutorization
{
    /// <summary>
    /// Holds the XM logins, one per session key.
    /// </summary>
    interface IXmSessionHolder : IBaseSessionHolder<IXmSessionAutorization, int>
    {
    }
}
