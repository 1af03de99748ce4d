using GARVOLIX.PluginCore.Base.Alarm;

namespace GARVOLIX.Plugin5.Onvif.Alarm
{
    /// <summary>
    /// Holder of the alarm listen registrations of ONVIF devices, keyed by string.
    /// </summary>
    public interface IOnvifDeviceAlarmRegisterHolder : IBaseDeviceAlarmRegisterHolder<string>
    {
    }
}
