using System;

namespace GARVOLIX.MarshalObjects.Marshal.Schedule
{
    /// <summary>
    /// A date on which a schedule follows its holiday day type.
    /// </summary>
    [Serializable]
    public class MarshalHolidayDate : MarshalObject
    {
        public Guid ScheduleGuid { get; set; }

        public DateTime Date { get; set; }
    }
}
