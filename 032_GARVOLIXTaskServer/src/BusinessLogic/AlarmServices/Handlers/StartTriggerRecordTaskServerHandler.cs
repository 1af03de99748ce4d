/*
 * Starts or reuses an archive recording when an alarm rule triggers on a channel owned by the
 * current server. If AlarmExecutingHolder shows the rule is not yet executing, it starts a new
 * archive event with a type derived from the source and the external Guid. Otherwise it takes the
 * event from results already held for the rule's source. OnError stops the recording only when the
 * task was interrupted.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Holders;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers
{
    internal class StartTriggerRecordTaskServerHandler : ServerTaskHandlerBase<StartTriggerRecordTask>
    {
        private readonly IArchiveManager _archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
        /// <summary>
        /// The shared AlarmExecutingHolder singleton; it is queried here and entries are removed
        /// from it by the stop handler.
        /// </summary>
        protected readonly AlarmExecutingHolder _alarmExecutingRulesHolder = AlarmExecutingHolder.Instance;

        public override void Execute(StartTriggerRecordTask task)
        {
            MarshalTriggerRecordParameters parameters = task.Parameter;
            if (parameters == null)
            {
                throw new BusinessLogicException(Resource.StartTriggerRecordTaskServerHandler_NoParametersFound);
            }

            MarshalChannel channel = task.Channel;
            if (channel == null)
            {
                throw new BusinessLogicException("channel is null");
            }

            // On other servers the task returns without a result, so OnError finds no event there.
            if (!channel.CoupledDevice.Server.Equals(ServerNodeParameters.Instance.CurrentServer))
            {
                // Only on currentServer
                return;
            }

            // The check uses the rule, but the lookup in the else branch uses the rule's Source.
            bool isExsisting = _alarmExecutingRulesHolder.IsExecuting(task.StartTriggerInfo.AlarmRule);
            MarshalArchiveEvent archiveEvent = null;
            if (!isExsisting)
            {
                // Detection sources record as MoveDetection; every other source type records as Alarm.
                MarshalRecordEventType eventType = (
                    task.StartTriggerInfo.AlarmRule.Source is MarshalAlarmSourceDetection)
                    ? MarshalRecordEventType.MoveDetection
                    : MarshalRecordEventType.Alarm;

                // A non-empty ExternalGuid overrides the source-based type. For example, a
                // detection source with Guid.Empty records as MoveDetection, while an input source
                // with a non-empty Guid records as ExternalClient. ExternalEvent keeps that Guid
                // either way.
                MarshalArchiveEvent newEvent = new MarshalArchiveEvent(ServerNodeParameters.Instance.CurrentServer)
                {
                    IsCreated = true,
                    Guid = Guid.NewGuid(),
                    ChannelGuid = channel.Guid,
                    Channel = channel,
                    StartTime = task.StartTriggerInfo.Date,
                    EventType = task.StartTriggerInfo.ExternalGuid ==
                                Guid.Empty
                        ? eventType
                        : MarshalRecordEventType.ExternalClient,
                    ExternalEvent = task.StartTriggerInfo.ExternalGuid
                };
                // Recording starts before the result is assigned; if StartSync throws, the task
                // has no result event to stop.
                _archiveManager.StartSync(newEvent);
                archiveEvent = newEvent;
            }
            else
            {
                // Each assignment overwrites the last, so archiveEvent ends up as the Event of the
                // final record result across all rule results and templates. With none, it stays
                // null and the result carries a null event.
                IEnumerable<StartAlarmRuleTaskResult> ruleResults = _alarmExecutingRulesHolder.Get(task.StartTriggerInfo.AlarmRule.Source);
                foreach (var result in ruleResults)
                {
                    foreach (StartAlarmTemplateTaskResult tasksTc in result.TemplateTasks)
                    {
                        foreach (StartTriggerRecordTaskResult triggerRecordResult in tasksTc.TriggerRecordTasks)
                        {
                            archiveEvent = triggerRecordResult.Event;
                        }
                    }
                }
            }
            task.Result = new BpResultData(new StartTriggerRecordTaskResult(archiveEvent, task.Parameter));
        }

        /// <summary>
        /// Returns at once when there is no result event. Otherwise the recording is stopped only
        /// if the result is marked interrupted. The archive manager is resolved again here instead
        /// of using the field.
        /// </summary>
        public override void OnError(StartTriggerRecordTask task)
        {
            if (task.ResultEx == null || task.ResultEx.Event == null)
            {
                return;
            }
            if (task.Result.IsInterrupted)
            {
                IoCServiceServer.Instance.Get<IArchiveManager>().StopSync(task.ResultEx.Event);
            }
        }
    }
}
