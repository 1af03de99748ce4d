using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.SessionAutorization
{
    /// <summary>
    /// Holds the HikVision logins, one per session key.
    /// </summary>
    interface IHikVisionSessionHolder : IBaseSessionHolder<IHikVisionSessionAutorization, HikSessionId>
    {
    }
}
