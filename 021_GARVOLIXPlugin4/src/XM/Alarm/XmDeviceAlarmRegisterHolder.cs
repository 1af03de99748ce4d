/*
 * Binds the core alarm registration store to int login ids for XM.
 */
using GARVOLIX.PluginCore.Base.Alarm;

namespace GARVOLIX.Plugin4.XM.Alarm
{
    class XmDeviceAlarmRegisterHolder : BaseDeviceAlarmRegisterHolder<int>, IXmDeviceAlarmRegisterHolder
    {
    }
}
