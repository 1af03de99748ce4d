using System.Collections.Generic;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
namespace GARVOLIX.Plugin3.Sunell.Alarm
{
    /// <summary>
    /// Registrations of alarm listening of Sunell devices, keyed by session.
    /// </summary>
    interface ISunellDeviceAlarmRegisterHolder : IBaseDeviceAlarmRegisterHolder<int>
    {
        bool IsRegister(string ip, string serialNumber);

        bool IsRegister(string ip, string serialNumber, AlarmType type);

        IAlarmKey GetKey(string ip, string serialNumber, AlarmType type);

        IEnumerable<IAlarmKey> GetKeysByValue(string ip, ushort port);
    }
}
