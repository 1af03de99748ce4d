/*
 * Runs alarm reactions for external sources, which belong to a user rather than a device: rules
 * are found by the user's guid, threads are named by the login, and the base class's checks and
 * flow apply unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions
{
    internal class AlarmSourceExternalReaction : AlarmSourceReactionBase<MarshalAlarmSourceExternal>, IAlarmSourceExternalReaction
    {
        private readonly IAlarmSourceExternalImp _sourceExternalImp = IoCServiceServer.Instance.Get<IAlarmSourceExternalImp>();

        public override StartAlarmRuleTaskResult RunTask(MarshalAlarmSourceExternal source, MarshalAlarmRule mAlarmRule, System.DateTime date, System.Guid externalEvent)
        {
            // No channel is passed, so the start task receives only the rule, date and external
            // event guid.
            return StartAlarmRuleTask.RunSync(new StartTriggerInfo(mAlarmRule, date, externalEvent));
        }

        public override List<MarshalAlarmRule> GetAlarmRules(MarshalAlarmSourceExternal source)
        {
            // Lookup is by the source user's guid, so every stored external source of that user
            // contributes its rule.
            var sources = _sourceExternalImp.GetByUserGuid(source.User.Guid);
            return sources.Select(s => s.AlarmRule).ToList();
        }

        public override string GetThreadedTaskName(MarshalAlarmSourceExternal source)
        {
            return string.Format("{0}", source.User.Login);
        }

        public override void AddLogRecord(MarshalAlarmSourceExternal source, System.DateTime date, bool isStart)
        {
            // isStart is ignored, so start and stop write the same event type, with the user's
            // login given twice as parameters.
            _systemLog.AddLogRecord(date, SystemLogEventTypes.ExternalClientExecuteAlarmRule,
                                   ContextDataHelper.GetClientLogin(), new[] {source.User.Login, source.User.Login});
        }
    }
}
