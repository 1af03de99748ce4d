using GARVOLIX.PluginCore.Base.Alarm;

namespace GARVOLIX.Plugin4.XM.Interfaces
{
    /// <summary>
    /// Alarm listening on XM devices (video loss and alarm inputs).
    /// </summary>
    interface IXmDeviceAlarm : IBaseDeviceAlarm<int>
    {
    }
}
