/*
 * Handles rule events raised from an external client. The alarm carries no device, channel or
 * input number, its extra info is the login of the source user, and its target channels come from
 * the rule's triggers. Events are matched to a rule by name alone, both when retiring same-source
 * events and when ending the active one. With no AfterProcess override, cells get no timed-close
 * call.
 */
using GARVOLIX.Client.Alarm;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Surveillance.Alarm;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.ProcessingEventStrategy
{
    class ProcessingExternalClientEventStrategy : ProcessingEventAbstractStrategy
    {
        private readonly ICollection<AlarmEventVm> _alarmEvents;
        public ProcessingExternalClientEventStrategy(ICollection<AlarmEventVm> alarmEvents, ISurveillanceAlarmVm surveillanceVm)
            : base(alarmEvents, surveillanceVm)
        {
            _alarmEvents = alarmEvents;
        }

        protected override IEnumerable<AlarmEventVm> GetSameRuleEvents(clAlarmRule rule)
        {
            // Only listed events with the same name as the external rule count as the same source.
            var externalRule = (clAlarmSourceExternal)rule.Source;
            // The ToList snapshot lets the base remove from _alarmEvents while it iterates these
            // results.
            return _alarmEvents.Where(ev => ev.Name == externalRule.AlarmRule.Name).ToList();
        }

        protected override AlarmEventVm GetActiveEvent(clAlarmRule rule)
        {
            var externalRule = (clAlarmSourceExternal)rule.Source;
            // Name alone identifies the event, so the first listed event with that name is the one
            // ended.
            return _alarmEvents.FirstOrDefault(ev => (ev.Name == externalRule.AlarmRule.Name));
        }

        protected override int? GetAlarmInputNumberFromEventArgs(clAlarmRule rule)
        {
            return null;
        }

        protected override clChannel GetChannelFromEventArgs(clAlarmRule rule)
        {
            return null;
        }

        protected override clDevice GetDeviceFromEventArgs(clAlarmRule rule)
        {
            return null;
        }

        protected override IEnumerable<clChannel> GetTargetChannelsFromRules(clAlarmRule rule)
        {
            return GetChannelsFromRule(rule);  
        }

        protected override string GetAdditionalInfo(clAlarmRule rule)
        {
            return ((clAlarmSourceExternal)rule.Source).User.Login;
        }
    }
}
