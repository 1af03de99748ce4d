using System;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm
{
    /// <summary>
    /// For alarm holder key interface
    /// </summary>
    public interface IAlarmKey
    {
        /// <summary>
        /// The device, alarm type and input number together make up the key of one alarm listen
        /// registration.
        /// </summary>
        DeviceInfo DeviceInfo { get; }
        AlarmType Type { get; }
        int InputNumber { get; }
    }
}
