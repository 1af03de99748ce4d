/*
 * Handles alarm-input rule events for the alarm window by filling in the hooks of
 * ProcessingEventAbstractStrategy. The event's device and input number come from the rule's
 * clAlarmSourceInput, the event has no single channel, and its target channels come from the
 * rule's triggers. When an alarm ends, the listed event is found by rule name, device and input
 * number. Each cell touched on start or end is passed to the timed-close callback.
 */
using GARVOLIX.Client.Alarm;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using System;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.ProcessingEventStrategy
{
    public class ProcessingAlarmInputEventStrategy : ProcessingEventAbstractStrategy
    {
        private readonly ICollection<AlarmEventVm> _alarmEvents;
        private readonly Action<ISurveillanceAlarmCellController, bool> _timedCloseCallback;
        public ProcessingAlarmInputEventStrategy(ICollection<AlarmEventVm> alarmEvents, ISurveillanceAlarmVm surveillanceVm, Action<ISurveillanceAlarmCellController, bool> timedCloseCallback)
            : base(alarmEvents, surveillanceVm)
        {
            _alarmEvents = alarmEvents;
            _timedCloseCallback = timedCloseCallback;
        }

        protected override int? GetAlarmInputNumberFromEventArgs(clAlarmRule rule)
        {
            // The source is cast directly, so a rule whose source is not clAlarmSourceInput throws
            // InvalidCastException here, in the device lookup and in the active-event lookup.
            return ((clAlarmSourceInput)rule.Source).AlarmInputNumber;
        }

        protected override clChannel GetChannelFromEventArgs(clAlarmRule rule)
        {
            return null;
        }

        protected override clDevice GetDeviceFromEventArgs(clAlarmRule rule)
        {
            return ((clAlarmSourceInput)rule.Source).Device;
        }

        protected override IEnumerable<clChannel> GetTargetChannelsFromRules(clAlarmRule rule)
        {
            return GetChannelsFromRule(rule);
        }

        protected override AlarmEventVm GetActiveEvent(clAlarmRule rule)
        {
            var alarmRule = (clAlarmSourceInput)rule.Source;
            // Matching on device and input number as well as name keeps input 1 and input 2 of one
            // device apart as separate events, even under the same rule.
            return _alarmEvents.FirstOrDefault(ev => (ev.Name == alarmRule.AlarmRule.Name && ev.Device != null && ev.Device.Equals(alarmRule.Device) && ev.AlarmInputNumber.HasValue && ev.AlarmInputNumber.Equals(alarmRule.AlarmInputNumber)));
        }

        protected override void AfterProcess(bool isActive, ISurveillanceAlarmCellController cell)
        {
            if (cell != null && _timedCloseCallback != null)
            {
                _timedCloseCallback(cell, isActive);
            }
        }
    }
}
