using System;
using System.Net;
using Streaming;
using Xunit;

namespace GARVOLIX.Tests.Utils
{
    /// <summary>
    /// The checks RtspStreamingServer makes before it reaches the native LIVE555 library.
    /// </summary>
    public class StreamingTests
    {
        [Fact]
        public void RefusesMissingAndNonRtspSources()
        {
            using (var server = new RtspStreamingServer(IPAddress.Loopback, false))
            {
                ushort port = 0;
                Assert.Throws<ArgumentNullException>(() => server.StartStreaming(null, ref port));
                var error = Assert.Throws<ArgumentException>(() => server.StartStreaming(new Uri("http://cam/stream"), ref port));
                Assert.StartsWith("Source not supported", error.Message);
                Assert.False(server.CanBeStopped(new Uri("rtsp://cam/stream")));
                Assert.Throws<ArgumentException>(() => server.StartStreamingFile("/no/such/file.mp4"));
            }
        }
    }
}
