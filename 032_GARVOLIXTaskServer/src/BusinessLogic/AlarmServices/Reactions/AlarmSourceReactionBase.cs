using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Holders;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Utils.Logger;
using Resource = GARVOLIX.TaskServer.Core.Resource;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions
{
    internal abstract partial class AlarmSourceReactionBase<T> : IAlarmSourceReactionBase<T> where T : MarshalAlarmSourceBase
    {
        protected readonly ISystemLogFacade _systemLog = IoCServiceServer.Instance.Get<ISystemLogFacade>();
        private readonly object _lockObjectStart = new object();
        protected readonly AlarmExecutingHolder _alarmExecutingRulesHolder = AlarmExecutingHolder.Instance;

        public virtual void StartSync(T source, DateTime date, Guid externalEvent)
        {
            try
            {
                var allStarted = false;
                var mAlarmRules = GetAlarmRules(source);
                foreach (var mAlarmRule in mAlarmRules)
                {
                    var started = StartSync(mAlarmRule, date, externalEvent);
                    if (!allStarted)
                        allStarted = started;
                }
                if (allStarted)
                {
                    Logger.Debug(Resource.AlarmSourceReactionBase_ReactionsStartedSource, source.GetType().Name, date);
                    AddLogRecord(source, date, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(Resource.AlarmSourceReactionBase_ErrorWhileExecutingAlarmEvent, ex.Message);
                throw;
            }
        }

        public virtual void StartAsync(T source, DateTime date, Guid externalEvent)
        {
            var threadedTask = new
#if !DEBUG
                MarshalObjects.Utils.
#endif
                                ThreadedTask(sender => StartSync(source, date, externalEvent), null,
                                       "StartWithBufferAsync reaction " + GetThreadedTaskName(source));
            threadedTask.Start();
        }

        public virtual void StartAsync(MarshalAlarmRule rule, DateTime date, Guid externalEvent)
        {
            var threadedTask = new
#if !DEBUG
                MarshalObjects.Utils.
#endif                
                ThreadedTask(sender => StartSync(rule, date, externalEvent), null,
                                       "StartWithBufferAsync rule " + (rule != null ? rule.Name : ""));
            threadedTask.Start();
        }

        public virtual void StopSync(T source, DateTime date)
        {
            try
            {
                var result = _alarmExecutingRulesHolder.Get(source);
                Logger.Debug(Resource.AlarmSourceReactionBase_ReactionStageSource, source.GetType().Name, date,
                             Thread.CurrentThread.ManagedThreadId);
                foreach (var startAlarmRuleTaskResult in result)
                {
                    StopAlarmRuleTask.RunSync(startAlarmRuleTaskResult);
                }
                Logger.Debug(Resource.AlarmSourceReactionBase_ReactionsStoppedSource, source.GetType().Name, date);
                AddLogRecord(source, date, false);
            }
            catch (Exception ex)
            {
                Logger.Error(Resource.AlarmSourceReactionBase_ErrorOccurredWhileStoppingAlarmEvent, ex.Message);
                throw;
            }
        }

        public virtual void StopAsync(T source, DateTime date)
        {
            var threadedTask = new
#if !DEBUG
                MarshalObjects.Utils.
#endif
                                ThreadedTask(sender => StopSync(source, date), null,
                                       "StopWriteToBufferAsync reaction " + GetThreadedTaskName(source));
            threadedTask.Start();
        }

        public virtual StartAlarmRuleTaskResult RunTask(T source, MarshalAlarmRule mAlarmRule, DateTime date, Guid externalEvent)
        {
            return StartAlarmRuleTask.RunSync(new StartTriggerInfo(mAlarmRule, date, externalEvent));
        }

        public abstract List<MarshalAlarmRule> GetAlarmRules(T source);
        public abstract string GetThreadedTaskName(T source);
        public abstract void AddLogRecord(T source, DateTime date, bool isStart);

        public virtual bool CanStartReaction(MarshalAlarmRule mAlarmRule)
        {
            return true;
        }

        private bool InSchedule(MarshalAlarmRule rule, DateTime date)
        {
            if (rule.Schedule == null)
                rule.Schedule = IoCServiceServer.Instance.Get<IScheduleFacade>().GetByGuid(rule.SheduleGuid);
            if (rule.Schedule == null)
                return false;
            var inSchedule = false;
            MarshalDailySchedule ds = null;
            if (rule.Schedule.HolidayDates != null && rule.Schedule.HolidayDates.Any(time => time.Date == date.Date))
            {
                ds = rule.Schedule.DailySchedules.FirstOrDefault(ds1 => ds1.DayType == 7);
            }
            if (ds == null)
                ds =
                    rule.Schedule.DailySchedules.FirstOrDefault(
                        ds1 => ds1.DayType == (int) DayOfWeekConverter.ConvertTo(date.DayOfWeek));
            if (ds != null)
            {
                if (ds.Intervals.Any(interval => interval.StartTime <= date.TimeOfDay && date.TimeOfDay <= interval.StopTime))
                {
                    inSchedule = true;
                }
            }
            Logger.Debug(Resource.AlarmSourceReactionBase_ConsiderationDateSatisfiesSchedule, date,
                         inSchedule ? "" : Resource.AlarmSourceReactionBase_Not);
            return inSchedule;
        }

        private void StopExecutingTasks(MarshalAlarmRule mAlarmRule)
        {
            var tasks = _alarmExecutingRulesHolder.Get(mAlarmRule.Source);
            foreach (var alarmRule in tasks)
            {
                foreach (var template in alarmRule.TemplateTasks)
                {
                    foreach (var trigger in template.TriggerRecordTasks.ToList())
                    {
                        var helper = TriggerRecordHelperInstance.Instance.Get(trigger.Guid);
                        if (helper != null)
                        {
                            helper.Timer.Close();
                            helper.Timer.Dispose();
                            TriggerRecordHelperInstance.Instance.RemoveTriggerRecordHelper(helper);                        
                        }
                        _alarmExecutingRulesHolder.RemoveSource(alarmRule.SourceGuid, alarmRule.AlarmGuid, trigger);
                    }
                }
            }
        }

        private bool CanAddReasultRun(StartAlarmRuleTaskResult result)
        {
            return !result.TemplateTasks.All(templateTask => templateTask.TriggerAlarmTasks.Count == 0 && templateTask.TriggerRecordTasks.Count == 0);
        }

        /// <summary>
        /// Starts the reaction of one rule. A disabled rule never starts, a scheduled rule starts
        /// only when the date falls in its schedule, and the source type may refuse the rule
        /// (CanStartReaction). A result that started any trigger task is kept as executing.
        /// Returns whether the rule's reaction started.
        /// </summary>
        public virtual bool StartSync(MarshalAlarmRule mAlarmRule, DateTime date, Guid externalEvent)
        {
            lock (_lockObjectStart)
            {
                if (mAlarmRule == null || mAlarmRule.Mode == MarshalAlarmRuleMode.Disable)
                {
                    return false;
                }

                if (mAlarmRule.Mode == MarshalAlarmRuleMode.Schedule && !InSchedule(mAlarmRule, date))
                {
                    return false;
                }

                if (!CanStartReaction(mAlarmRule))
                {
                    return false;
                }

                var result = RunTask(mAlarmRule.Source as T, mAlarmRule, date, externalEvent);
                if (result == null)
                {
                    return false;
                }

                if (CanAddReasultRun(result))
                {
                    _alarmExecutingRulesHolder.Set(mAlarmRule, result);
                }

                Logger.Debug(Resource.AlarmSourceReactionBase_RuleSourceStarted);
                return true;
            }
        }
    }
}
