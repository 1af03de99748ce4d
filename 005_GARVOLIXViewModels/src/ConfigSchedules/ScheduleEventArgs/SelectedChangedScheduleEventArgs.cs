/*
 * Event data carrying the schedule that became selected, set once through the constructor and
 * read-only afterwards.
 */
using System;
using GARVOLIX.Client.Schedule;

namespace GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs
{
    public class SelectedChangedScheduleEventArgs : EventArgs
    {
        private clSchedule _schedule;

        public clSchedule Schedule { get => _schedule; private set => _schedule = value; }

        public SelectedChangedScheduleEventArgs(clSchedule schedule)
        {
            Schedule = schedule;
        }
    }
}
