/*
 * Tears down a running alarm rule from the StartAlarmRuleTaskResult saved when it started. For
 * each template it stops record triggers first, either at once or after a post-record delay. It
 * then raises a stop AlarmEvent for each alarm trigger and removes every stopped trigger from
 * AlarmExecutingHolder. Delayed stops run on a one-shot timer registered with
 * TriggerRecordHelperInstance under the trigger Guid.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Holders;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers
{
    internal class StopAlarmRuleTaskServerHandler : ServerTaskHandlerBase<StopAlarmRuleTask>
    {
        private readonly IArchiveManager _archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
        private readonly AlarmExecutingHolder _alarmExecutingHolder = AlarmExecutingHolder.Instance;

        public override void Execute(StopAlarmRuleTask task)
        {
            try
            {
                foreach (StartAlarmTemplateTaskResult templateTaskResult in task.TaskResult.TemplateTasks)
                {
                    // ToArray snapshots the triggers, so changes made to the underlying collection
                    // during the loop do not break enumeration.
                    foreach (StartTriggerRecordTaskResult trigger in templateTaskResult.TriggerRecordTasks.ToArray())
                    {
                        StopTriggerRecord(task.TaskResult.SourceGuid, task.TaskResult.AlarmGuid, trigger);
                    }

                    // One timestamp is taken per template and shared by all of its alarm stop
                    // events.
                    DateTime date = DateTime.Now;

                    foreach (StartTriggerAlarmTaskResult trigger in templateTaskResult.TriggerAlarmTasks.ToArray())
                    {
                        // False marks the alarm as stopped; parameters are null and the time is
                        // the stop time, not the rule's start time.
                        EventHolder.Instance.RaiseEvent(
                            new AlarmEvent(trigger.Server, trigger.AlarmRule, null, date, false));

                        _alarmExecutingHolder.RemoveSource(task.TaskResult.SourceGuid, task.TaskResult.AlarmGuid, trigger);
                        Logger.Debug(Resource.StopAlarmRuleTaskServerHandler_StoppingAlarmWindowEventForRule,
                            trigger.AlarmRule.Name, trigger.AlarmRule.Guid, trigger.Server.DisplayName);
                    }
                }

            }
            catch (Exception ex)
            {
                // Triggers stopped before the exception stay stopped; the remaining ones are
                // skipped and the error is rethrown.
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                throw;
            }
        }

        private void StopTriggerRecord(Guid source, Guid alarmGuid, StartTriggerRecordTaskResult triggerRecordTaskResult)
        {

            var mEvent = triggerRecordTaskResult.Event;
            // With post-record on, the recording keeps going for PostRecordSecond seconds; for
            // example, 5 gives a 5000 ms timer. The holder entry stays until that timer fires. The
            // debug log below is written at once in both cases.
            if (triggerRecordTaskResult.Parameters.IsPostRecord)
            {
                Delay(source, alarmGuid, triggerRecordTaskResult
                    , triggerRecordTaskResult.Parameters.PostRecordSecond * 1000, mEvent);
            }
            else
            {
                _archiveManager.StopSync(mEvent);
                _alarmExecutingHolder.RemoveSource(source, alarmGuid, triggerRecordTaskResult);
            }
            Logger.Debug(Resource.StopAlarmRuleTaskServerHandler_StopRecordingEvent, mEvent.Guid);
        }
        /// <summary>
        /// System.Timers.Timer rejects an interval of zero or less, so a PostRecordSecond of 0
        /// throws here. With AutoReset false, Elapsed fires once on a thread-pool thread, disposes
        /// the timer, stops the recording and removes the holder entry.
        /// </summary>
        private void Delay(Guid source, Guid alarmGuid, StartTriggerRecordTaskResult trigger, int milliseconds, MarshalArchiveEvent mEvent)
        {
            var tcs = new TaskCompletionSource<object>();
            var timer = new System.Timers.Timer(milliseconds) { AutoReset = false };
            timer.Elapsed += delegate
            {
                timer.Dispose();
                _archiveManager.StopSync(mEvent);
                _alarmExecutingHolder.RemoveSource(source, alarmGuid, trigger);
                tcs.SetResult(null);
            };
            timer.Start();
            // The timer starts before it is registered, so a very short interval can fire before
            // the helper entry exists.
            TriggerRecordHelperInstance.Instance.AddTriggerRecordHelper(new TriggerRecordHelper() { TriggerGuid = trigger.Guid, Timer = timer });
        }
    }
}
