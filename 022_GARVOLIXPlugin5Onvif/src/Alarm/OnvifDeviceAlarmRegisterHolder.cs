/*
 * Closes the generic alarm register holder over string for ONVIF.
 */
using GARVOLIX.PluginCore.Base.Alarm;

namespace GARVOLIX.Plugin5.Onvif.Alarm
{
    internal class OnvifDeviceAlarmRegisterHolder : BaseDeviceAlarmRegisterHolder<string>, IOnvifDeviceAlarmRegisterHolder
    {
    }
}
