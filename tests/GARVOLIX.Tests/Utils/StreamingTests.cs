using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Streaming;
using Xunit;

namespace GARVOLIX.Tests.Utils
{
    /// <summary>
    /// RtspStreamingServer's rules: the checks it makes before it reaches the native relay library, and, with
    /// the library (here the stand-in of stubs/RtspRelay), a start that fails, a relay reused for its source and
    /// a relay stopped once its requests are released.
    /// </summary>
    public class StreamingTests
    {
        private static readonly Uri Source = new Uri("rtsp://127.0.0.1:554/stream");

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

        /// <summary>A relay that can't listen on the port asked for fails the start, and its source stays unknown.</summary>
        [Fact]
        public void AStartOnATakenPortFails()
        {
            var taken = new TcpListener(IPAddress.Any, 0);
            taken.Start();
            try
            {
                using (var server = new RtspStreamingServer(IPAddress.Loopback, true))
                {
                    var port = (ushort)((IPEndPoint)taken.LocalEndpoint).Port;
                    var error = Assert.Throws<AggregateException>(() => server.StartStreaming(Source, ref port));
                    Assert.StartsWith("Proxy server start failed", error.InnerException.Message);
                    Assert.False(server.CanBeStopped(Source));
                }
            }
            finally
            {
                taken.Stop();
            }
        }

        /// <summary>A second request for a running relay's source gets its link and its port; another source gets a relay of its own.</summary>
        [Fact]
        public void ARunningRelayIsReusedForItsSource()
        {
            using (var server = new RtspStreamingServer(IPAddress.Loopback, true))
            {
                ushort port = 0;
                var link = server.StartStreaming(Source, ref port, "admin", "admin");
                ushort again = 0;

                Assert.Equal(link, server.StartStreaming(Source, ref again, "admin", "admin"));
                Assert.Equal(link.Port, again);
                Assert.True(Listening(link.Port));
                ushort other = 0;
                var otherLink = server.StartStreaming(new Uri("rtsp://127.0.0.1:554/other"), ref other);
                Assert.NotEqual(link.Port, otherLink.Port);
                Assert.NotEqual(link.AbsolutePath, otherLink.AbsolutePath);
            }
        }

        /// <summary>
        /// A relay asked for twice keeps running while one request is left, and stops at the end of the 30 s grace
        /// period that follows the last release.
        /// </summary>
        [Fact]
        public void ARelayStopsOnceItsRequestsAreReleased()
        {
            using (var server = new RtspStreamingServer(IPAddress.Loopback, true))
            {
                ushort port = 0;
                var link = server.StartStreaming(Source, ref port);
                server.StartStreaming(Source, ref port);

                server.StopStreaming(Source, link);
                Thread.Sleep(32000);
                Assert.True(Listening(link.Port), "stopped with a request left");
                server.StopStreaming(Source, link);
                Assert.True(Listening(link.Port), "stopped before its grace period");
                Assert.True(SpinWait.SpinUntil(() => !Listening(link.Port), 35000), "still running");
            }
        }

        private static bool Listening(int port)
        {
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == port);
        }
    }
}
