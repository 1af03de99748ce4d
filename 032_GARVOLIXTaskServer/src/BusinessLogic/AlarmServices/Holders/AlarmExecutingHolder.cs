/*
 * Tracks which alarm rules are running, keyed by rule. Each entry holds the rule's start task
 * result, whose template tasks list the record and alarm triggers still active. Set registers a
 * rule once, and IsExecuting and Get find rules by source through AlarmSourceKeyHelper. The
 * RemoveSource overloads detach one finished trigger from the rule's templates and drop the rule
 * once no template has triggers left. Reads and writes go through reader and writer locks on the
 * base's _lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.MethodCallService;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Holders
{
    /// <summary>
    /// Maps each running alarm rule to the result of its start task; rules are matched by source
    /// via AlarmSourceKeyHelper rather than by reference. Every member takes the base's _lock:
    /// task handlers and the post-record timer use the holder from different threads.
    /// </summary>
    internal class AlarmExecutingHolder : GenericSimpleHolder<MarshalAlarmRule, StartAlarmRuleTaskResult>
    {
        public static readonly AlarmExecutingHolder Instance = new AlarmExecutingHolder();

        protected AlarmExecutingHolder()
            : base(readOnly: false, createValueIfMiss: false)
        {
            
        }

        /// <summary>
        /// Adds only when no stored rule has a matching source; otherwise nothing happens and the
        /// new state is dropped, so the first registered result stays.
        /// </summary>
        public void Set(MarshalAlarmRule rule, StartAlarmRuleTaskResult state)
        {
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                var key = AlarmSourceKeyHelper.GetKey(_collection.Keys, rule);
                if (key == null) _collection.Add(rule, state);
            }
        }

        /// <summary>
        /// Detaches a finished record trigger, matched by its Guid, from each template of the rule;
        /// the rule itself goes once all its templates are empty.
        /// </summary>
        public void RemoveSource(Guid source, Guid alarmGuid, StartTriggerRecordTaskResult trigger)
        {
            RemoveSource(source, alarmGuid, trigger.Guid, (template, triggerGuid) =>
                {
                    var existingTrigger = template.TriggerRecordTasks
                                                  .FirstOrDefault(t => t.Guid == trigger.Guid);
                    if (existingTrigger != null)
                    {
                        template.TriggerRecordTasks.Remove(existingTrigger);    
                    }
                });
        }

        public void RemoveSource(Guid source, Guid alarmGuid, StartTriggerAlarmTaskResult trigger)
        {
            RemoveSource(source, alarmGuid, trigger.Guid, (template, triggerGuid) =>
            {
                var existingTrigger = template.TriggerAlarmTasks
                                              .FirstOrDefault(t => t.Guid == trigger.Guid);
                if (existingTrigger != null)
                {
                    template.TriggerAlarmTasks.Remove(existingTrigger);
                }
            });
        }

        /// <summary>
        /// ToList copies the result while the read lock is held, so callers enumerate a snapshot
        /// and the query never runs after the lock is released.
        /// </summary>
        public IEnumerable<StartAlarmRuleTaskResult> Get(MarshalAlarmSourceBase source)
        {
            using (ReaderWriterLockService.GetReader(_lock))
            {
                return _collection.Where(x => AlarmSourceKeyHelper.AlarmSourceEquals(x.Key.Source, source))
                                  .Select(x => x.Value)
                                  .ToList();
            }
        }

        public bool IsExecuting(MarshalAlarmRule rule)
        {
            using (ReaderWriterLockService.GetReader(_lock))
            {
                return AlarmSourceKeyHelper.GetKey(_collection.Keys, rule) != null;
            }
        }

        /// <summary>
        /// Where and OfType keep only sources of type T; Distinct then lists a source used by
        /// several stored rules once, by the source type's equality.
        /// </summary>
        public List<T> GetAll<T>() where T : MarshalAlarmSourceBase
        {
            using (ReaderWriterLockService.GetReader(_lock))
            {
                return _collection.Select(c => c.Key.Source)
                                  .Where(c => c is T)
                                  .Distinct()
                                  .OfType<T>()
                                  .ToList();
            }
        }

        private void RemoveSource(Guid source, Guid alarmGuid, Guid triggerGuid, Action<StartAlarmTemplateTaskResult, Guid> action)
        {
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                // This matches by the source's and rule's Guid directly rather than through
                // AlarmSourceKeyHelper; ToList takes a snapshot because entries are removed from
                // _collection inside the loop.
                var alarms = _collection.Where(x => x.Key.Source.Guid == source && x.Key.Guid == alarmGuid).ToList();
                foreach (var alarm in alarms)
                {
                    foreach (var template in alarm.Value.TemplateTasks)
                    {
                        if (action != null) action(template, triggerGuid);
                    }

                    // All is true for a rule with no templates, so such a rule is removed too;
                    // with two templates where one still holds a record trigger, the rule stays.
                    if (alarm.Value.TemplateTasks.All(template => template.TriggerRecordTasks.Count == 0 &&
                                                                  template.TriggerAlarmTasks.Count == 0))
                    {
                        _collection.Remove(alarm.Key);    
                    }
                }
            }
        }
    }
}
