/*
 * Holds one start-to-stop span of a day of a schedule, tied to its day by DailyScheduleGuid. It
 * copies every field, flags included, to and from MarshalScheduleInterval.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.Client.Schedule
{
    /// <summary>
    /// One time span of a day of a schedule.
    /// </summary>
    public class clScheduleInterval : clObject
    {
        public Guid DailyScheduleGuid { get; set; }
        public TimeSpan StartTime { get; set; }
        /// <summary>
        /// The times are kept as read or set; nothing here checks that StopTime comes after
        /// StartTime.
        /// </summary>
        public TimeSpan StopTime { get; set; }

        public clScheduleInterval()
        {
        }

        /// <summary>
        /// Every field, including the created, edited and deleted flags, is taken from the marshal
        /// as is.
        /// </summary>
        public clScheduleInterval(MarshalScheduleInterval mInterval)
        {
            Guid = mInterval.Guid;
            IsCreated = mInterval.IsCreated;
            IsEdited = mInterval.IsEdited;
            IsDeleted = mInterval.IsDeleted;
            DailyScheduleGuid = mInterval.DailyScheduleGuid;
            StartTime = mInterval.StartTime;
            StopTime = mInterval.StopTime;
        }

        /// <summary>
        /// A new interval exists only on the client until saved: a fresh Guid, marked created.
        /// </summary>
        public static clScheduleInterval Create()
        {
            var interval = new clScheduleInterval { Guid = Guid.NewGuid() };
            interval.SetCreated();
            return interval;
        }

        public MarshalScheduleInterval CreateMarshal()
        {
            // Create leaves DailyScheduleGuid at its default, so the caller sets it before this
            // marshal is built.
            return new MarshalScheduleInterval
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           DailyScheduleGuid = DailyScheduleGuid,
                           StartTime = StartTime,
                           StopTime = StopTime
                       };
        }
    }
}
