/*
 * Handles detection rule events. The alarm's channel is the clAlarmSourceDetection channel, its
 * device is that channel's coupled device, and there is no input number. Target channels come from
 * the rule's triggers, which for detection also include the source channel when an alarm-event
 * trigger exists. When an alarm ends, the event is found by rule name and channel, and each
 * affected cell is passed to the timed-close callback.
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
    public class ProcessingMotionDetectEventStrategy : ProcessingEventAbstractStrategy
    {
        private readonly ICollection<AlarmEventVm> _alarmEvents;
        private readonly Action<ISurveillanceAlarmCellController, bool> _timedCloseCallback;
        public ProcessingMotionDetectEventStrategy(ICollection<AlarmEventVm> alarmEvents, ISurveillanceAlarmVm surveillanceVm, Action<ISurveillanceAlarmCellController, bool> timedCloseCallback)
            : base(alarmEvents, surveillanceVm)
        {
            _alarmEvents = alarmEvents;
            _timedCloseCallback = timedCloseCallback;
        }

        protected override AlarmEventVm GetActiveEvent(clAlarmRule rule)
        {
            var motionRule = (clAlarmSourceDetection)rule.Source;
            // Matching on channel as well as name keeps the same rule firing on two channels as
            // separate events. Events without a channel never match.
            return _alarmEvents.FirstOrDefault(ev => (ev.Name == motionRule.AlarmRule.Name && ev.Channel != null && ev.Channel.Equals(motionRule.Channel)));
        }

        protected override int? GetAlarmInputNumberFromEventArgs(clAlarmRule rule)
        {
            return null;
        }

        protected override clChannel GetChannelFromEventArgs(clAlarmRule rule)
        {
            var innerRule = (clAlarmSourceDetection)rule.Source;
            return innerRule.Channel;
        }

        protected override clDevice GetDeviceFromEventArgs(clAlarmRule rule)
        {
            var innerRule = (clAlarmSourceDetection)rule.Source;
            // Requires the source channel to be set, because the device is read through it.
            return innerRule.Channel.CoupledDevice;
        }

        protected override IEnumerable<clChannel> GetTargetChannelsFromRules(clAlarmRule rule)
        {
            return GetChannelsFromRule(rule);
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
