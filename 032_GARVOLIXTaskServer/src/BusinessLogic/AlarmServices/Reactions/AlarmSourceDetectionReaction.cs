/*
 * Runs alarm reactions for detection sources bound to a channel, logged as motion detection start
 * and stop. The base class asks GetAlarmRules for a source's rules, gates each through
 * CanStartReaction, then calls RunTask, which here passes the channel along. StopForDevice stops
 * executing detection sources on any channel of a device.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions
{
    internal class AlarmSourceDetectionReaction: AlarmSourceReactionBase<MarshalAlarmSourceDetection>, IAlarmSourceDetectionReaction
    {
        /// <summary>
        /// Resolved once from the IoC container when the reaction is created; used only to look up
        /// stored detection sources by channel guid.
        /// </summary>
        private readonly IAlarmSourceDetectionImp _sourceDetectionImp = IoCServiceServer.Instance.Get<IAlarmSourceDetectionImp>();
        public override StartAlarmRuleTaskResult RunTask(MarshalAlarmSourceDetection source, MarshalAlarmRule mAlarmRule, System.DateTime date, System.Guid externalEvent)
        {
            // Unlike the base RunTask, the source's channel is handed to the start task along with
            // the trigger info.
            return StartAlarmRuleTask.RunSync(new StartTriggerInfo(mAlarmRule, date, externalEvent), source.Channel);
        }

        public override List<MarshalAlarmRule> GetAlarmRules(MarshalAlarmSourceDetection source)
        {
            var sources = _sourceDetectionImp.GetByChannelGuid(source.Channel.Guid);
            // Each stored source on the channel contributes its alarm rule; an empty lookup gives
            // an empty list, so the base StartSync starts nothing and writes no log record.
            return sources.Select(s=>s.AlarmRule).ToList();
        }

        public override string GetThreadedTaskName(MarshalAlarmSourceDetection source)
        {
            return string.Format("{0}", source.Channel.Name);
        }

        public override void AddLogRecord(MarshalAlarmSourceDetection source, System.DateTime date, bool isStart)
        {
            _systemLog.AddLogRecord(date, isStart ? SystemLogEventTypes.MotionDetectionStart : SystemLogEventTypes.MotionDetectionStop, ContextDataHelper.GetClientLogin(), null, source.Channel.CoupledDevice, source.Channel);
        }

        public override bool CanStartReaction(MarshalAlarmRule mAlarmRule)
        {
            var source = mAlarmRule.Source as MarshalAlarmSourceDetection;
            if (source == null)
                return false;
            // Only the server that owns the channel's coupled device starts the rule, so every
            // other node refuses it.
            return source.Channel.CoupledDevice.Server.Guid == ServerNodeParameters.Instance.CurrentServer.Guid;
        }

        public void StopForDevice(MarshalDevice device)
        {
            var alarmSources = _alarmExecutingRulesHolder.GetAll<MarshalAlarmSourceDetection>();
            if (alarmSources == null || alarmSources.Count == 0)
                return;
            var resultStartDetectionSources = new List<MarshalAlarmSourceDetection>();
            foreach (var chann in device.Channels)
            {                
                var sourceOfTaskToStop =
                    alarmSources.Where(alarmSource => alarmSource.GuidChannel == chann.Guid);
                resultStartDetectionSources.AddRange(sourceOfTaskToStop);
            }
            foreach (var alarmRule in resultStartDetectionSources)
            {
                StopAsync(alarmRule, System.DateTime.Now);
            }
        }
    }
}
