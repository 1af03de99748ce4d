using System;

namespace GARVOLIX.MarshalObjects.Marshal.Schedule
{
    /// <summary>
    /// A span of a day, as times of day.
    /// </summary>
    [Serializable]
    public class MarshalScheduleInterval : MarshalObject
    {
        public Guid DailyScheduleGuid { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan StopTime { get; set; }
    }
}
