using System.Collections.Generic;
using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin3.Sunell.SessionAutorization
{
    /// <summary>
    /// Holds the Sunell sessions, one per session key.
    /// </summary>
    interface ISunellSessionHolder : IBaseSessionHolder<ISunellSessionAutorization, int>
    {
        IEnumerable<ISessionKey> GetKeysBySessionId(string ip, ushort port);
    }
}
