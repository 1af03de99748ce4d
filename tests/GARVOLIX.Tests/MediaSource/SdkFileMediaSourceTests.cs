/*
 * Drives SdkFileMediaSource through a subclass that returns a recording player instead of one from
 * the pool. The stream stub gives the source a stream without any device behind it. One test
 * checks that seeking to an absolute time becomes a player offset counted from the initial time,
 * and that the reported position maps back. The other gives no player and checks that Open fails
 * and disposes the source.
 */
using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.MediaSources.Args;
using GARVOLIX.MediaSource.MediaSources.Proxy;
using GARVOLIX.MediaSource.MediaSources.RetranslatorStreams;
using GARVOLIX.MediaSource.MediaSources.Sdk;
using GARVOLIX.PlayerServiceAPI;
using GARVOLIX.Utils.Helpers;
using Xunit;

namespace GARVOLIX.Tests.MediaSource
{
    public class SdkFileMediaSourceTests
    {
        /// <summary>
        /// Inert stream: events never fire, speed calls do nothing, and every query returns null,
        /// false or a fixed value.
        /// </summary>
        private class Stream : IRetranslatorStream
        {
            public int DeviceVendorType { get; set; }
            public void IncreaseSpeed() { }
            public void DecreaseSpeed() { }
            public event EventHandler<FrameDataEventArgs> NewFrameData;
            public event EventHandler OnStopTranslator;
            public string GetRtspLinkForStream() { return null; }
            public bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token, out string newRtspLink) { newRtspLink = null; return false; }
            public int IsHardwareRender() { return 0; }
            public System.Net.Sockets.ProtocolType GetRtspConnectionProtocol() { return System.Net.Sockets.ProtocolType.Tcp; }
        }

        /// <summary>The SDK player as the host reports it: its position in ms from its first frame.</summary>
        private class Player : NullHwndPlayer, IHwndPassivePlayer
        {
            public long Position;
            /// <summary>
            /// -1 means no seek has been made yet; SetPosition overwrites it.
            /// </summary>
            public long Seek = -1;
            public bool Played;
            public new StreamParameters GetStreamInfo() { return new StreamParameters(0, 0, 0, 0, CodecType.Unknown, Position); }
            /// <summary>
            /// Moves Position as well, so the next GetStreamInfo reports the sought offset back to
            /// the source.
            /// </summary>
            public new bool SetPosition(long position) { Seek = Position = position; return true; }
            public new void Play(DateTime position) { Played = true; }
        }

        private class Source : SdkFileMediaSource
        {
            public Player Player = new Player();
            /// <summary>
            /// The span runs from start to end, with playback beginning at initial; the last two
            /// arguments are fixed for every test.
            /// </summary>
            public Source(DateTime start, DateTime end, DateTime initial) : base(new Stream(), start, end, initial, "record", 0) { }
            /// <summary>
            /// Hands the source this test's player, which is null in the refusal test, instead of
            /// one obtained from the pool.
            /// </summary>
            protected override IHwndPlayer GetPlayer() { return Player; }
        }

        [Fact]
        public void RecordPositionCountsFromWhereTheStreamStarts()
        {
            var start = new DateTime(2024, 5, 6, 10, 0, 0);
            // Initial is 30 minutes into a one-hour span, so offsets counted from start and from
            // initial differ by 1,800,000 ms.
            var initial = start.AddMinutes(30);
            var source = new Source(start, start.AddHours(1), initial);

            source.Open(IntPtr.Zero);
            source.SetPosition(initial.AddSeconds(20).ToTotalMilliseconds());
            // A seek to initial + 20 s reaches the player as 20000 ms, not 1,820,000: the offset
            // is counted from initial.
            Assert.Equal(20000, source.Player.Seek);
            // Reverse mapping: the player's Position of 20000 plus initial gives back initial + 20
            // s.
            Assert.Equal(initial.AddSeconds(20), source.Position);

            source.Play();
            Assert.True(source.Player.Played);
            source.Close();
        }

        /// <summary>The pool gives null when the player host refuses the player.</summary>
        [Fact]
        public void RefusedPlayerEndsAsNullPlayerAndDisposesTheSource()
        {
            var start = new DateTime(2024, 5, 6, 10, 0, 0);
            // With no player, the source behaves as if the host had refused one.
            var source = new Source(start, start.AddHours(1), start) { Player = null };

            // The failure surfaces wrapped in an AggregateException whose inner exception is a
            // PlayerException.
            var error = Assert.Throws<AggregateException>(() => source.Open(IntPtr.Zero));
            Assert.IsType<PlayerException>(error.InnerException);
            Assert.True(source.IsDisposed);
        }
    }
}
