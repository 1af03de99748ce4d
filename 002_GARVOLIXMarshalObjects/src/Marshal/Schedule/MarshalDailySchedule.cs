using System;
using System.Collections.ObjectModel;

namespace GARVOLIX.MarshalObjects.Marshal.Schedule
{
    /// <summary>
    /// The intervals of one day type (a weekday, or the holiday type) of a schedule.
    /// </summary>
    [Serializable]
    public class MarshalDailySchedule : MarshalObject
    {
        private ObservableCollection<MarshalScheduleInterval> _intervals = new ObservableCollection<MarshalScheduleInterval>();

        public Guid ScheduleGuid { get; set; }

        public MarshalSchedule Schedule { get; set; }

        /// <summary>
        /// The day type number as kept in the database.
        /// </summary>
        public int DayType { get; set; }

        public ObservableCollection<MarshalScheduleInterval> Intervals
        {
            get { return _intervals; }
            set { _intervals = value; }
        }
    }
}
