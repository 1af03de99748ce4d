/*
 * Alarm registration holder keyed by int login ids, with all behaviour inherited.
 */
namespace GARVOLIX.Plugin1.Dahua.Alarm
{
    using GARVOLIX.PluginCore.Base.Alarm;
    using GARVOLIX.Plugin1.Dahua.Interfaces;

    internal class DahuaDeviceAlarmRegisterHolder : BaseDeviceAlarmRegisterHolder<int>, IDahuaDeviceAlarmRegisterHolder
    {
    }
}
