/*
 * Turns alarm rule start and stop notifications into AlarmEventVm entries in a shared list and
 * attaches them to surveillance cells, while subclasses supply the source-specific parts.
 * ProcessAlarmEvent serialises calls with a lock and sends each one to the active or inactive
 * path. Starting an alarm first retires earlier events of the same source and adds a new event.
 * Then, on the UI thread, it finds or creates a cell for each target channel, links the event,
 * calls AfterProcess and raises AlarmEventUpdated. Stopping marks the event found by the subclass
 * as ended and notifies its cells, or drops the event if no cell holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Device;
using GARVOLIX.Exceptions;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy.ProcessingEventStrategy
{
    public abstract class ProcessingEventAbstractStrategy : IProcessingEventStrategy
    {
        /// <summary>
        /// Serialises ProcessAlarmEvent so two notifications never interleave their reads and
        /// writes of the event list.
        /// </summary>
        private readonly object _lock = new object();
        private readonly ICollection<AlarmEventVm> _alarmEvents;
        private readonly ISurveillanceAlarmVm _surveillanceVm;
        #region Constructors

        protected ProcessingEventAbstractStrategy(ICollection<AlarmEventVm> alarmEvents, ISurveillanceAlarmVm surveillanceVm)
        {
            _alarmEvents = alarmEvents;
            _surveillanceVm = surveillanceVm;
        }

        #endregion

        public void ProcessAlarmEvent(clAlarmRule rule, DateTime date, bool isActive)
        {
            lock (_lock)
            {
                if (rule == null)
                {
                    throw new BusinessLogicException("rule");
                }

                if (isActive)
                {
                    ProcessActiveEvent(rule, date);
                }
                else
                {
                    ProcessNoActiveEvent(rule);
                }
            }
        }

        public event EventHandler<AlarmEventUpdatedEventArgs> AlarmEventUpdated;

        private void ProcessActiveEvent(clAlarmRule rule, DateTime date)
        {
            // Events the subclass treats as the same source are retired before the new event is
            // added, so the new event is not itself removed.
            RemoveSameSourceEvents(rule);
            // Id, name and type come from the rule itself. Device, channel, input number and extra
            // text come from the subclass hooks, which may return null.
            var alarmEvent = new AlarmEventVm
                                 {
                                     Id = rule.Guid,
                                     Name = rule.Name,
                                     IsActive = true,
                                     AlarmEventType = rule.Type,
                                     StartTime = date,
                                     Device = GetDeviceFromEventArgs(rule),
                                     Channel = GetChannelFromEventArgs(rule),
                                     AlarmInputNumber = GetAlarmInputNumberFromEventArgs(rule),
                                     AdditionalInfo = GetAdditionalInfo(rule)
                                 };

            _alarmEvents.Add(alarmEvent);
            var cellCount = _surveillanceVm.AlarmWindowVm.AlarmWindowSettings.CellsCount;
            // Take caps the channels at the window's cell count: with 4 cells and 6 target
            // channels, only the first 4 in rule order get a cell. The sequence is enumerated
            // inside the UI callback.
            var targetChannels = GetTargetChannelsFromRules(rule).Take(cellCount); 
            DispatcherHelper.CheckInvokeOnUI(() =>
                                                 {
                                                     foreach (var c in targetChannels)
                                                     {
                                                         // Reuses the cell already showing the channel,
                                                         // matched by channel Guid. Only when there is none
                                                         // does it ask the surveillance view model to add a
                                                         // cell for this event.
                                                         var cell = _surveillanceVm.CellVms.OfType<ISurveillanceAlarmCellController>().FirstOrDefault(
                                                             c1 => c1.SurvCell.ChannelGuid == c.Guid) ??
                                                                    _surveillanceVm.AddChannel(c, alarmEvent, true);

                                                         cell.RelatedEventsCollection.Add(alarmEvent);
                                                         AfterProcess(true, cell);
                                                         RaiseAlarmEventUpdated(cell, true);
                                                     }
                                                 }, false);
        }

        private void ProcessNoActiveEvent(clAlarmRule rule)
            {
            var targetEvent = GetActiveEvent(rule);
            if (targetEvent == null)
            {
                return;
            }

            // The stop time is taken from the local clock, because this path receives no
            // notification date.
            targetEvent.StopTime = DateTime.Now;
            targetEvent.IsActive = false;

            // Cells holding the event are collected before same-source removal runs, because that
            // removal queues the unlinking from cells on the UI thread.
            var surveillanceCellVms =
                _surveillanceVm.CellVms.OfType<ISurveillanceAlarmCellController>().Where(scvm => scvm.RelatedEventsCollection.Contains(targetEvent)).ToList();
                RemoveSameSourceEvents(rule);
                // When no cell shows the event there is nothing to notify, so the event is just
                // removed from the list.
                if (surveillanceCellVms.Count == 0)
                {
                    _alarmEvents.Remove(targetEvent);
                    return;
                }

                foreach (var cell in surveillanceCellVms)
                {
                    AfterProcess(false, cell);
                    RaiseAlarmEventUpdated(cell, false);
                }
            }

        private void RaiseAlarmEventUpdated(ISurveillanceAlarmCellController survCellVm, bool isActive)
        {
            if (AlarmEventUpdated != null)
            {
                AlarmEventUpdated(this, new AlarmEventUpdatedEventArgs(survCellVm.SurvCell.GridPosition, survCellVm, isActive));
            }
        }

        private void RemoveSameSourceEvents(clAlarmRule rule)
        {
            // Materialised with ToList because the default GetSameRuleEvents is a lazy filter over
            // _alarmEvents, and the loop below removes from that list.
            var sameEventsList = GetSameRuleEvents(rule).ToList();

            if (!sameEventsList.Any())
            {
                return;
            }

            var stopTime = DateTime.Now;
            var targetChannels = GetTargetChannelsFromRules(rule).ToList();
            foreach (var ev in sameEventsList)
            {
                ev.StopTime = stopTime;
                ev.IsActive = false;

                foreach (var channel in targetChannels)
                {
                    var scvm =
                        _surveillanceVm.CellVms.OfType<ISurveillanceAlarmCellController>().FirstOrDefault(
                            c => c.SurvCell.ChannelGuid == channel.Guid);
                    if (scvm != null)
                    {
                        // Unlinking is posted to the UI thread without waiting, so the event may
                        // already be gone from _alarmEvents by the time the cell drops it.
                        DispatcherHelper.CheckBeginInvokeOnUI(() => scvm.RelatedEventsCollection.Remove(ev), false);
                    }
                }

                _alarmEvents.Remove(ev);
            }
        }

        /// <summary>
        /// The default same-source test matches every listed event whose name equals the name of
        /// the rule's source alarm rule, whatever its device or channel.
        /// </summary>
        protected virtual IEnumerable<AlarmEventVm> GetSameRuleEvents(clAlarmRule rule)
        {
            var alarmRule = rule.Source;
            return _alarmEvents.Where(ev => ev.Name == alarmRule.AlarmRule.Name);
        }

        protected abstract int? GetAlarmInputNumberFromEventArgs(clAlarmRule rule);

        protected abstract clChannel GetChannelFromEventArgs(clAlarmRule rule);

        protected abstract clDevice GetDeviceFromEventArgs(clAlarmRule rule);

        protected virtual string GetAdditionalInfo(clAlarmRule rule)
        {
            return null;
        }

        protected abstract AlarmEventVm GetActiveEvent(clAlarmRule rule);

        /// <summary>
        /// Called for each cell after linking on start, and for each holding cell on stop, before
        /// AlarmEventUpdated is raised. It does nothing by default.
        /// </summary>
        protected virtual void AfterProcess(bool isActive, ISurveillanceAlarmCellController cell) { }

        protected abstract IEnumerable<clChannel> GetTargetChannelsFromRules(clAlarmRule rule);

        protected IEnumerable<clChannel> GetChannelsFromRule(clAlarmRule rule)
        {
            var channels = new List<clChannel>();

            // A detection source contributes its own channel only when some template has a
            // clTriggerAlarmEvent trigger. That channel is added first, ahead of the trigger
            // channels.
            if (rule.Source is clAlarmSourceDetection && rule.Templates.Select(t => t.Triggers).Any(trs => trs.Any(tr => tr is GARVOLIX.Client.Alarm.Templates.Alarms.clTriggerAlarmEvent)))
            {
                var detSource = (clAlarmSourceDetection)rule.Source;
                channels.Add(detSource.Channel);
            }

            foreach (var template in rule.Templates)
            {
                foreach (var tr in template.Triggers)
                {
                    // Only channel-alarm triggers whose source is a channel source add a channel.
                    // Nothing filters duplicates, so one channel can appear more than once.
                    if (tr is GARVOLIX.Client.Alarm.Templates.Alarms.clTriggerAlarmChannel)
                    {
                        var channelTrigger = tr.Source as GARVOLIX.Client.Alarm.Templates.TriggerSource.clTriggerChannelSource;
                        if (channelTrigger != null)
                        {
                            channels.Add(channelTrigger.Channel);
                        } 
                    }
                }
            }

            return channels;
        }
    }
}
