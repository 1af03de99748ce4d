using System;
using GARVOLIX.Controls.Player.ArchiveViewer.TimePanel;
using Xunit;

namespace GARVOLIX.Tests.Controls
{
    public class TimelineMarkerTests
    {
        // A time scale mark takes the coarsest step its minute falls on, from the hour downward.
        [Theory]
        [InlineData(0, FrequencyType.Hour)]
        [InlineData(30, FrequencyType.HalfOfHour)]
        [InlineData(45, FrequencyType.ForthOfHour)]
        [InlineData(50, FrequencyType.TenMinutes)]
        [InlineData(35, FrequencyType.FiveMinutes)]
        [InlineData(7, FrequencyType.Minute)]
        public void MarkTakesTheCoarsestStepItsMinuteFallsOn(int minute, FrequencyType expected)
        {
            var marker = new Marker(new DateTime(2020, 1, 1, 10, minute, 42));

            Assert.Equal(expected, marker.Type);
        }
    }
}
