/*
 * Runs an alarm rule by executing each of its templates synchronously in order with the same
 * trigger info and channel. It gathers the template results into a StartAlarmRuleTaskResult. The
 * stop handler later reads that result back through its SourceGuid, AlarmGuid and TemplateTasks.
 * Any failure is logged and rethrown, and task.Result stays unset.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers
{
    internal class StartAlarmRuleTaskServerHandler : ServerTaskHandlerBase<StartAlarmRuleTask>
    {
        public override void Execute(StartAlarmRuleTask task)
        {
            try
            {
                StartTriggerInfo triggerInfo = task.StartTriggerInfo;
                // Trigger info is checked first because the rule and the date are both read
                // through it.
                ExceptionHelper.ThrowIfArgumentIsNull(triggerInfo);

                MarshalAlarmRule rule = task.StartTriggerInfo.AlarmRule;
                ExceptionHelper.ThrowIfArgumentIsNull(rule);

                DateTime date = task.StartTriggerInfo.Date;
                ExceptionHelper.ThrowIfArgumentIsNull(date);

                Logger.Debug(Resource.StartAlarmRuleTaskServerHandler_RunningRule, rule.Name, rule.Guid);

                var result = new List<StartAlarmTemplateTaskResult>();
                // Templates run one after another; an exception in one skips the rest and jumps to
                // the catch block. An empty template list yields a result with an empty list.
                foreach (var taskTemplate in rule.Templates)
                {
                    // RunSync returns only after the template task has produced its result, so
                    // results are added in template order.
                    var taskTemplateResult = StartAlarmTemplateTask.RunSync(taskTemplate, triggerInfo, task.Channel);
                    result.Add(taskTemplateResult);
                    Logger.Debug(Resource.StartAlarmRuleTaskServerHandler_TaskTemplateStarted, taskTemplate.Name);
                }

                // The source Guid and rule Guid stored here are the keys the stop handler passes
                // to AlarmExecutingHolder.RemoveSource when the rule is torn down.
                task.Result = new BpResultData(new StartAlarmRuleTaskResult(rule.Source.Guid, rule.Guid, rule.Name, result));
                Logger.Debug(Resource.StartAlarmRuleTaskServerHandler_RuleFulFilled);

            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);
                // A bare throw rethrows the original exception with its stack trace intact after
                // it is logged.
                throw;
            }
        }
    }
}
