/*
 * Checks the fake media source's seeking and frame stepping over a one-minute archive, through
 * IFileMediaSource and its events.
 */
using System;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.Utils.Helpers;
using Xunit;

namespace GARVOLIX.Tests.MediaSource
{
    public class FakeMediaSourceTests
    {
        private static readonly DateTime Start = new DateTime(2020, 1, 1, 10, 0, 0);
        private static readonly DateTime End = Start.AddMinutes(1);

        [Theory]
        [InlineData(-1, false)]
        [InlineData(0, true)]
        [InlineData(30000, true)]
        [InlineData(60000, true)]
        [InlineData(60001, false)]
        public void SeekingStaysInsideTheArchive(int offsetMs, bool expected)
        {
            // The third argument is the starting position, which is the archive's start here.
            var source = (IFileMediaSource)MediaSourceFactory.GetFakeMediaSource(Start, End, Start);
            var changed = false;
            source.PositionChanged += (s, e) => changed = true;

            Assert.Equal(expected, source.SetPosition(Start.AddMilliseconds(offsetMs).ToTotalMilliseconds()));
            Assert.Equal(expected, changed);
            // Positions from 0 to 60000 ms, both ends included, are accepted and raise
            // PositionChanged. Positions outside that range return false, raise nothing and leave
            // the position at the start.
            Assert.Equal(expected ? Start.AddMilliseconds(offsetMs) : Start, source.Position);
        }

        [Fact]
        public void SteppingPastTheEndEndsTheMedia()
        {
            // The position starts 100 ms before the end.
            var source = (IFileMediaSource)MediaSourceFactory.GetFakeMediaSource(Start, End, End.AddMilliseconds(-100));
            var ended = false;
            source.MediaEnded += (s, e) => ended = true;

            Assert.True(source.ShowPrevFrame(200));
            Assert.False(source.ShowNextFrame(500));
            Assert.True(ended);
            // Stepping back 200 ms lands 300 ms before the end. Stepping forward 500 ms would pass
            // the end, so it returns false, raises MediaEnded and keeps the position.
            Assert.Equal(End.AddMilliseconds(-300), source.Position);
        }
    }
}
