/*
 * Event data carrying the schedule interval that changed; ScheduleIntervalVm raises it with the
 * interval it wraps.
 */
using System;
using GARVOLIX.Client.Schedule;

namespace GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs
{
    public class ScheduleIntervalChangedEventArgs : EventArgs
    {
        private clScheduleInterval _interval;

        public clScheduleInterval Interval { get => _interval; private set => _interval = value; }

        public ScheduleIntervalChangedEventArgs(clScheduleInterval interval)
        {
            Interval = interval;
        }
    }
}
