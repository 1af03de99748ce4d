using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Marshal.Schedule
{
    /// <summary>
    /// A week schedule: the intervals of each day type and the holiday dates. A permanent schedule
    /// is in force all the time.
    /// </summary>
    [Serializable]
    public class MarshalSchedule : MarshalObject
    {
        private List<MarshalDailySchedule> _dailySchedules = new List<MarshalDailySchedule>();
        private List<MarshalHolidayDate> _holidayDates = new List<MarshalHolidayDate>();

        public string Name { get; set; }

        public bool IsPermanent { get; set; }

        public List<MarshalDailySchedule> DailySchedules
        {
            get { return _dailySchedules; }
            set { _dailySchedules = value; }
        }

        public List<MarshalHolidayDate> HolidayDates
        {
            get { return _holidayDates; }
            set { _holidayDates = value; }
        }
    }
}
