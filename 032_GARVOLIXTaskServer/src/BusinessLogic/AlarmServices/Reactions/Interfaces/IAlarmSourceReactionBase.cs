/*
 * Declares sync and async start and stop for a source T constrained to MarshalObject. It also
 * declares start overloads by alarm rule, a CanStartReaction check, and a lookup of the alarm
 * rules for a source.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;


namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces
{
    interface IAlarmSourceReactionBase<T> where T: MarshalObject
    {
        void StartSync(T source, DateTime date, Guid externalEvent);
        void StartAsync(T source, DateTime date, Guid externalEvent);

        /// <summary>
        /// Unlike the void source overloads, the rule-based sync start returns a bool.
        /// </summary>
        bool StartSync(MarshalAlarmRule rule, DateTime date, Guid externalEvent);
        bool CanStartReaction(MarshalAlarmRule mAlarmRule);
        void StartAsync(MarshalAlarmRule rule, DateTime date, Guid externalEvent);
        void StopSync(T source, DateTime date);
        void StopAsync(T source, DateTime date);
        List<MarshalAlarmRule> GetAlarmRules(T source);
    }
}
