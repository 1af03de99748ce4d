using GARVOLIX.PluginCore.Base.SessionAutorization;

namespace GARVOLIX.Plugin2.HikVision.SessionAutorization
{
    /// <summary>
    /// Менеджер сессий Hik, с возможностью для каждой камеру создавать и получать по ней сессию.
    /// </summary>
    internal sealed class HikVisionSessionHolder : BaseSessionHolder<IHikVisionSessionAutorization, HikSessionId>, IHikVisionSessionHolder
    {

    }
}
