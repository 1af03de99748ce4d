using GARVOLIX.PluginCore.Base.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.SessionAutorization
{
    /// <summary>
    /// One SDK login of a HikVision device.
    /// </summary>
    interface IHikVisionSessionAutorization : IBaseSessionAutorization<HikSessionId>
    {
    }
}
