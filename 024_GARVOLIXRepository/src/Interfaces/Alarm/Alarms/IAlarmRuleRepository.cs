/*
 * Extends the generic repository contract for alarm rules with lookups by schedule, device,
 * channel and template, a name check paired with a GUID, and two ways of assigning a schedule.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Interfaces.Alarm.Alarms
{
    public interface IAlarmRuleRepository : IRepository<MarshalAlarmRule>
    {
        bool IsScheduleUsedInRules(Guid scheduleId);

        void SetSchedule(Guid scheduleId);

        /// <summary>
        /// Unlike the one-argument SetSchedule, which takes only a schedule GUID, this overload
        /// names both the alarm rule and the schedule.
        /// </summary>
        void SetSchedule(Guid alarmRuleGuid, Guid scheduleGuid);

        bool HasAlarmWithName(string name, Guid guid);

        List<MarshalAlarmRule> GetByDeviceWithRecording(Guid deviceGuid);

        bool IsActiveTrigger(Guid channelGuid);

        /// <summary>
        /// Get alarm rules by template GUID.
        /// </summary>
        /// <param name="templateId">Template GUID</param>
        /// <returns></returns>
        List<MarshalAlarmRule> GetByTemplate(Guid templateId);

        List<MarshalAlarmRule> GetBySchedule(Guid guid);
    }
}
