/*
 * Checks removal of a day's intervals, one added directly with a Guid and one made by day.Add(),
 * then how the parent schedule finds days by type and carries the removal into its marshal object.
 */
using System;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using Xunit;

namespace GARVOLIX.Tests.Client
{
    public class ScheduleTests
    {
        [Fact]
        public void RemovingIntervalsDropsUnsavedOnesAndMarksSavedOnesForTheServer()
        {
            var saved = new clScheduleInterval { Guid = Guid.NewGuid(), StartTime = TimeSpan.FromHours(8), StopTime = TimeSpan.FromHours(12) };
            var day = new clDailySchedule { Guid = Guid.NewGuid(), DayType = (int)MarshalDayType.Monday };
            day.Intervals.Add(saved);
            // The test expects Remove to drop this interval outright, unlike the one put in
            // directly with a Guid.
            var added = day.Add();
            var schedule = new clSchedule { Guid = Guid.NewGuid() };
            schedule.DailySchedules.Add(day);

            day.Remove(added);
            day.Remove(saved);

            Assert.Same(day, schedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Monday));
            Assert.Null(schedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Sunday));
            Assert.DoesNotContain(added, day.Intervals);
            Assert.True(saved.IsDeleted);
            // The saved interval stays at index 0 of the marshal, flagged deleted, and its day
            // counts as edited.
            var mDay = schedule.CreateMarshal().DailySchedules[0];
            Assert.True(mDay.IsEdited);
            Assert.True(mDay.Intervals[0].IsDeleted);
        }
    }
}
