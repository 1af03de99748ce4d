/*
 * Feeds MergeIntersectedIntervalsHelper one day's intervals parsed from text, then compares the
 * day's intervals, sorted by start, with the expected text. The helper works in place on the
 * schedule it is given.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Helpers;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    public class ScheduleIntervalTests
    {
        // Intervals as "HH:mm-HH:mm" separated by ';' (input in any order), result sorted by start.
        [Theory]
        [InlineData("09:00-12:00;08:00-10:00;13:00-14:00", "08:00-12:00;13:00-14:00")]
        [InlineData("08:00-18:00;09:00-10:00", "08:00-18:00")]
        [InlineData("08:00-09:00;10:00-11:00;12:00-13:00", "08:00-09:00;10:00-11:00;12:00-13:00")]
        [InlineData("08:00-10:00;09:00-11:00;10:30-12:00", "08:00-12:00")]
        public void Execute_MergesIntersectingIntervalsOfTheDay(string intervals, string expected)
        {
            var day = new MarshalDailySchedule
            {
                Guid = Guid.NewGuid(),
                Intervals = new ObservableCollection<MarshalScheduleInterval>(intervals.Split(';').Select(Parse))
            };

            // In the last case, 08:00-10:00 and 09:00-11:00 join into 08:00-11:00, which then
            // overlaps 10:30-12:00, so a single 08:00-12:00 remains and merging has to chain.
            new MergeIntersectedIntervalsHelper(day).Execute();

            // The result is sorted here, so the helper's own output order is not part of the
            // check.
            var result = string.Join(";", day.Intervals.OrderBy(i => i.StartTime)
                .Select(i => $"{i.StartTime:hh\\:mm}-{i.StopTime:hh\\:mm}"));
            Assert.Equal(expected, result);
        }

        private static MarshalScheduleInterval Parse(string text)
        {
            // Splits on the single '-' between the two times, and TimeSpan.Parse reads each HH:mm.
            var parts = text.Split('-');
            return new MarshalScheduleInterval { StartTime = TimeSpan.Parse(parts[0]), StopTime = TimeSpan.Parse(parts[1]) };
        }
    }
}
