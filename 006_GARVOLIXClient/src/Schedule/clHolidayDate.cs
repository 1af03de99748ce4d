using System;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.Client.Schedule
{
    /// <summary>
    /// A holiday of a schedule: on that date the schedule's holiday day applies.
    /// </summary>
    public class clHolidayDate : clObject
    {
        public Guid ScheduleGuid { get; set; }
        public DateTime Date { get; set; }

        public clHolidayDate()
        {
        }

        public clHolidayDate(MarshalHolidayDate mHolidayDate)
        {
            Guid = mHolidayDate.Guid;
            IsCreated = mHolidayDate.IsCreated;
            IsEdited = mHolidayDate.IsEdited;
            IsDeleted = mHolidayDate.IsDeleted;
            ScheduleGuid = mHolidayDate.ScheduleGuid;
            Date = mHolidayDate.Date;
        }

        /// <summary>
        /// A new holiday on the given date, with a fresh Guid, marked created.
        /// </summary>
        public static clHolidayDate Add(DateTime date)
        {
            var holidayDate = new clHolidayDate { Guid = Guid.NewGuid(), Date = date };
            holidayDate.SetCreated();
            return holidayDate;
        }

        public MarshalHolidayDate CreateMarshal()
        {
            return new MarshalHolidayDate
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           ScheduleGuid = ScheduleGuid,
                           Date = Date
                       };
        }
    }
}
