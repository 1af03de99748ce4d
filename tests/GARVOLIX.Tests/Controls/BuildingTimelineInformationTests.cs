/*
 * Checks that BuildingTimelineInformation clamps the requested start and end to an allowed
 * interval, for both its range constructor and its one-moment constructor.
 */
using System;
using GARVOLIX.Controls.Utils;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Helpers;
using Xunit;

namespace GARVOLIX.Tests.Controls
{
    public class BuildingTimelineInformationTests
    {
        /// <summary>
        /// Minimal ITimeInterval that carries the allowed bounds.
        /// </summary>
        private class Interval : ITimeInterval
        {
            public DateTime Start { get; set; }
            public DateTime End { get; set; }
        }

        /// <summary>
        /// Allowed interval for every case: 10:00 to 12:00 on one day.
        /// </summary>
        private static readonly Interval Allowed = new Interval { Start = new DateTime(2020, 1, 1, 10, 0, 0), End = new DateTime(2020, 1, 1, 12, 0, 0) };

        // The timeline asked for is clamped, bound by bound, to the interval the archive allows.
        [Theory]
        [InlineData(9, 13, 10, 12)]
        [InlineData(11, 13, 11, 12)]
        [InlineData(9, 11, 10, 11)]
        [InlineData(10, 11, 10, 11)]
        public void StartAndEndAreClampedToTheAllowedInterval(int startHour, int endHour, int expectedStart, int expectedEnd)
        {
            // The cast on null selects the overload taking an event type. For the hours 9 and 13,
            // the start rises to 10:00 and the end falls to 12:00.
            var info = new BuildingTimelineInformation(1, null, (MarshalRecordEventType?)null,
                new DateTime(2020, 1, 1, startHour, 0, 0), new DateTime(2020, 1, 1, endHour, 0, 0), Allowed);

            Assert.Equal(new DateTime(2020, 1, 1, expectedStart, 0, 0), info.Start);
            Assert.Equal(new DateTime(2020, 1, 1, expectedEnd, 0, 0), info.End);
        }

        // Built from one moment, the timeline starts and ends there (clamped alike).
        [Fact]
        public void OneMomentTimelineEndsWhereItStarts()
        {
            // 8:00 lies before the allowed start, so both bounds become 10:00.
            var info = new BuildingTimelineInformation(2, null, new DateTime(2020, 1, 1, 8, 0, 0), Allowed);

            Assert.Equal(Allowed.Start, info.Start);
            Assert.Equal(Allowed.Start, info.End);
            Assert.Null(info.EventType);
        }
    }
}
