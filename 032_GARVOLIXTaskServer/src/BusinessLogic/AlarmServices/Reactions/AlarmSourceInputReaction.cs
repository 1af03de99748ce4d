/*
 * Runs alarm reactions for alarm inputs on devices, logged as alarm input start and stop. A source
 * is identified by its device guid plus input number; RunTask and CanStartReaction come from the
 * base class, so only the rule's mode and schedule checks gate a start. StopForDevice stops every
 * executing input source of a device.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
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
    internal class AlarmSourceInputReaction : AlarmSourceReactionBase<MarshalAlarmSourceInput>, IAlarmSourceInputReaction
    {
        private readonly IAlarmSourceInputImp _sourceInputImp = IoCServiceServer.Instance.Get<IAlarmSourceInputImp>();

        public override List<MarshalAlarmRule> GetAlarmRules(MarshalAlarmSourceInput source)
        {
            // Both the device guid and the input number narrow the lookup, so sources of other
            // inputs on the same device are not returned.
            var sources = _sourceInputImp.GetByDeviceGuid(source.DeviceGuid, source.AlarmInputNumber);
            return sources.Select(s => s.AlarmRule).ToList();
        }

        public override string GetThreadedTaskName(MarshalAlarmSourceInput source)
        {
            return string.Format("{0}", source.Device.Name);
        }

        public override void AddLogRecord(MarshalAlarmSourceInput source, DateTime date, bool isStart)
        {
            _systemLog.AddLogRecord(date, isStart ? SystemLogEventTypes.AlarmInputStart : SystemLogEventTypes.AlarmInputStop,
                                   ContextDataHelper.GetClientLogin(), new[] { source.AlarmInputNumber.ToString(CultureInfo.InvariantCulture) }, source.Device);
        }

        public void StopForDevice(MarshalDevice device)
        {
            var alarmSources = _alarmExecutingRulesHolder.GetAll<MarshalAlarmSourceInput>();
            if (alarmSources == null || alarmSources.Count == 0)
                return;
            var sourceOfTaskToStop =
                alarmSources.Where(alarmSource => alarmSource.Device.Guid == device.Guid);
            foreach (var alarmRule in sourceOfTaskToStop)
            {
                StopAsync(alarmRule, DateTime.Now);
            }
        }
    }
}
