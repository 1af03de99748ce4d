using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.Client.Retranslator.Clients.Tcp;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Retranslator.Streamers.Archive;
using Xunit;

namespace GARVOLIX.Tests.TaskServerCore
{
    public class ArchiveDownloadTests
    {
        /// <summary>
        /// The server's RTSP file streamer (the one a download of an RTSP channel's file reaches) to the
        /// client a download reads through: the stream ends with the command the download queue
        /// (QueueDownloaded) takes as the file's last package.
        /// </summary>
        [Fact]
        public void RtspFileStreamer_EndsTheDownloadStreamWithTheArchiveLastPackage()
        {
            if (ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator == null)
            {
                ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator = new MarshalConfigRetranslator { IP = "127.0.0.1" };
            }
            var start = new DateTime(2026, 1, 1, 10, 0, 0);
            var record = new MarshalRecordFile(new MarshalConfigServer())
            {
                FilePath = "archive.mkv",
                StartRecord = start,
                StopRecord = start.AddMinutes(1)
            };
            var streamer = new ArchiveTcpLocalRtspFileStreamer(record, start, new CancellationTokenSource());
            // The native RtspExport library is absent here: its cache call throws, the streamer still sends
            // its last package and closes, then rethrows on the socket's accept callback, which would end the
            // test process under Mono; that pool thread is ended once the streamer has closed.
            streamer.OnStreamerClosed += (sender, args) => Thread.CurrentThread.Abort();
            streamer.Start();

            var buffers = new List<byte[]>();
            using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
            {
                var client = new TcpStreamClientWithLargeRecieveBuffer(streamer.IPEndPoint, timeout.Token);
                client.OnReadBuffer += (sender, args) => buffers.Add(args.Buffer);
                client.StartWait();
            }

            int position;
            Assert.Equal(RetranslatorCommand.ArchiveLastPackage, buffers.Last().ToRetranslatorCommand(out position));
        }
    }
}
