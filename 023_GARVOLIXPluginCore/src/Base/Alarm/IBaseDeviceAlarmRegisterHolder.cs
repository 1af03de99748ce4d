/*
 * Declares a registry that links alarm keys (device, alarm type, input number) to session ids of
 * type TSID, with lookups by key, by session id and by device Guid, optionally narrowed to one
 * alarm type.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm
{
    /// <summary>
    /// Alarm Holder interface
    /// </summary>
    public interface IBaseDeviceAlarmRegisterHolder<TSID>
    {
        void AddOrUpdate(IAlarmKey key, TSID sessionId);
        void RemoveByKey(IAlarmKey key);
        bool IsRegister(TSID sessionId);

        bool IsRegister(IAlarmKey alarmKey);
        
        IAlarmKey GetKey(TSID sessionId, AlarmType type);
        
        IEnumerable<IAlarmKey> GetKeys(Guid device);

        IEnumerable<IAlarmKey> GetKeys(Guid device, AlarmType type);

        TSID GetValueByKey(IAlarmKey key);
        
        /// <summary>
        /// Returns a sequence, so one session id can stand for several keys.
        /// </summary>
        IEnumerable<IAlarmKey> GetKeysByValue(TSID value);
        IEnumerable<IAlarmKey> GetAllKeys();
    }
}
