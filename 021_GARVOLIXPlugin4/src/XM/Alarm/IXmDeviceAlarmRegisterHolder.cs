using GARVOLIX.PluginCore.Base.Alarm;

namespace GARVOLIX.Plugin4.XM.Alarm
{
    /// <summary>
    /// Registrations of alarm listening, keyed by XM login id.
    /// </summary>
    interface IXmDeviceAlarmRegisterHolder : IBaseDeviceAlarmRegisterHolder<int>
    {
    }
}
