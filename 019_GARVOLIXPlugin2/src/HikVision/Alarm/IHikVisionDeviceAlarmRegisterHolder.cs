using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.Alarm
{
    /// <summary>
    /// Registrations of alarm listening, keyed by HikVision session.
    /// </summary>
    interface IHikVisionDeviceAlarmRegisterHolder : IBaseDeviceAlarmRegisterHolder<HikSessionId>
    {
    }
}
