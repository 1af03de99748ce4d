using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.Alarm
{
    /// <summary>
    /// Alarm listening on HikVision devices (motion detection and alarm inputs).
    /// </summary>
    interface IHikVisionDeviceAlarm : IBaseDeviceAlarm<HikSessionId>
    {
    }
}
