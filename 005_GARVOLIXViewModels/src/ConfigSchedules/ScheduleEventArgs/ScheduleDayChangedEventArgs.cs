/*
 * Event data for a schedule day change. One constructor names a single day and leaves AllDays
 * false; the other sets AllDays and leaves DayType at its enum default.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs
{
    public class ScheduleDayChangedEventArgs : EventArgs
    {
        private MarshalDayType _dayType;
        private bool _allDays;

        public MarshalDayType DayType { get => _dayType; private set => _dayType = value; }

        public bool AllDays { get => _allDays; private set => _allDays = value; }

        public ScheduleDayChangedEventArgs(MarshalDayType dayType)
        {
            DayType = dayType;
        }

        public ScheduleDayChangedEventArgs(bool allDays)
        {
            AllDays = allDays;
        }
    }
}
