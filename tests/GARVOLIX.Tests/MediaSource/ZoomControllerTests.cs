/*
 * Feeds wheel and drag input to ZoomController over a 1920×1080 fake source and records every zoom
 * rectangle it sends as x, y, width and height. The first test traces one wheel step in, three
 * drags and one step out. The second checks that a new stream gets the same number of wheel steps
 * replayed.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MediaSource;
using GARVOLIX.MediaSource.MediaSources;
using Xunit;

namespace GARVOLIX.Tests.MediaSource
{
    public class ZoomControllerTests
    {
        private class FrameSource : IMediaSource
        {
            public readonly List<int[]> Zooms = new List<int[]>();
            /// <summary>
            /// Each call is recorded in order, so a move that sends nothing leaves the count
            /// unchanged.
            /// </summary>
            public bool Zoom(int x, int y, int width, int height) { Zooms.Add(new[] { x, y, width, height }); return true; }
            public uint OriginalFrameSizeWidth { get { return 1920; } }
            public uint OriginalFrameSizeHeight { get { return 1080; } }
            public void Open(IntPtr windowHandle) { }
            public void Play() { }
            public void Pause() { }
            public void Close() { }
            public void SaveSnapshot(string directoryPath, string fileName) { }
            public void SetAspectRatio(bool isOriginal) { }
            public string GetCodec() { return "H264"; }
            public uint Bitrate { get { return 0; } }
            public int Fps { get { return 25; } }
            public double Volume { get; set; }
            public bool IsSoundEnabled { get; set; }
            public void Dispose() { }
            public bool Equals(IMediaSource other) { return ReferenceEquals(this, other); }
        }

        [Fact]
        public void WheelZoomsAroundTheCursorDragStaysInsideTheFrameAndZoomingOutRestoresIt()
        {
            var source = new FrameSource();
            var zoom = new ZoomController();
            zoom.SetMediaSource(source);
            var window = new System.Drawing.Size(400, 200);

            // The cursor is at the centre of the 400×200 window. One step shrinks the view to
            // 1728×972, which is 90%, and centres it: x = (1920 − 1728) / 2 = 96 and y = (1080 −
            // 972) / 2 = 54.
            zoom.OnWheel(120, 200, 100, window);
            Assert.Equal(new[] { 96, 54, 1728, 972 }, source.Zooms[0]);

            // Dragging left/up moves the viewport right/down; a drag past the frame's edge is
            // clamped and only the next move inside it is sent.
            zoom.ResetDragPosition(0, 0);
            Assert.True(zoom.OnMouseMove(-50, -20));
            // A drag of (−50, −20) from (0, 0) moves the view by +50 and +20 frame pixels: 96 + 50
            // = 146 and 74.
            Assert.Equal(new[] { 146, 74, 1728, 972 }, source.Zooms[1]);
            // This move of (−950, −980) would push x past its limit of 1920 − 1728 = 192 and y
            // past 1080 − 972 = 108. The call still returns true, but no rectangle is recorded.
            Assert.True(zoom.OnMouseMove(-1000, -1000));
            Assert.Equal(2, source.Zooms.Count);
            Assert.True(zoom.OnMouseMove(-990, -990));
            // The view was clamped to (192, 108). The next move of (+10, +10) from (−1000, −1000)
            // moves it back by 10, giving (182, 98).
            Assert.Equal(new[] { 182, 98, 1728, 972 }, source.Zooms[2]);

            zoom.OnWheel(-120, 200, 100, window);
            Assert.False(zoom.IsZoomed());
            // Stepping out once from a single step returns exactly the full frame.
            Assert.Equal(new[] { 0, 0, 1920, 1080 }, source.Zooms[source.Zooms.Count - 1]);
        }

        [Fact]
        public void NewStreamReplaysTheSameNumberOfWheelSteps()
        {
            var source = new FrameSource();
            var zoom = new ZoomController();
            zoom.SetMediaSource(source);
            var window = new System.Drawing.Size(400, 200);
            for (var i = 0; i < 4; i++) zoom.OnWheel(120, 200, 100, window);
            // The width after four steps in, which the new stream must reproduce.
            var zoomedWidth = source.Zooms[source.Zooms.Count - 1][2];

            // The stream changes, but the step count is kept and applied to it again.
            zoom.UpdateForNewStream(window);

            Assert.Equal(zoomedWidth, source.Zooms[source.Zooms.Count - 1][2]);
            // Four steps out are needed to undo four steps in, showing the count was replayed, not
            // reset.
            for (var i = 0; i < 4; i++) zoom.OnWheel(-120, 200, 100, window);
            Assert.False(zoom.IsZoomed());
        }
    }
}
