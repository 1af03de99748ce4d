using GARVOLIX.PluginCore.Base.SessionAutorization;

namespace GARVOLIX.Plugin4.XM.SessionAutorization
{
    /// <summary>
    /// One SDK login of an XM device; the session id is the SDK login id.
    /// </summary>
    interface IXmSessionAutorization : IBaseSessionAutorization<int>
    {
    }
}
