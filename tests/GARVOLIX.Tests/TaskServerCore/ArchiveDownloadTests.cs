/*
 * Starts the archive RTSP file streamer on a short generated recording and reads it back over
 * loopback TCP. The test then checks that the stream ends with the archive-last-package command
 * and that everything before that command decodes as the whole clip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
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
        /// client a download reads through: the record file comes as a playable Matroska stream, ended by
        /// the command the download queue (QueueDownloaded) takes as the file's last package.
        /// </summary>
        [Fact]
        public void RtspFileStreamer_SendsThePlayableFile_AndEndsWithTheArchiveLastPackage()
        {
            // A loopback retranslator config is set only when none exists, so a config left by
            // another test is kept.
            if (ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator == null)
            {
                ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator = new MarshalConfigRetranslator { IP = "127.0.0.1" };
            }
            // A unique temp name keeps runs apart, and the received copy gets its own extension
            // for probing.
            var file = Path.Combine(Path.GetTempPath(), "garvolix-download-" + Guid.NewGuid().ToString("N"));
            var received = file + ".mkv";
            // Writes a two-second test clip, and the record's start and stop span the same two
            // seconds.
            TestMedia.WriteTestPicture(file, 2);
            var start = new DateTime(2026, 1, 1, 10, 0, 0);
            var record = new MarshalRecordFile(new MarshalConfigServer())
            {
                FilePath = file,
                StartRecord = start,
                StopRecord = start.AddSeconds(2)
            };
            // Streaming starts at the record's own start time, so the whole file is sent.
            var streamer = new ArchiveTcpLocalRtspFileStreamer(record, start, new CancellationTokenSource());
            streamer.Start();

            var buffers = new List<byte[]>();
            try
            {
                using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                {
                    // Connects to the port the streamer picked; the 10-second token bounds the
                    // read if the streamer never closes.
                    var client = new TcpStreamClientWithLargeRecieveBuffer(new IPEndPoint(IPAddress.Loopback, streamer.IPEndPoint.Port), timeout.Token);
                    client.OnReadBuffer += (sender, args) => buffers.Add(args.Buffer);
                    // Reading ends before the using block closes, so buffers holds every package
                    // when the asserts run.
                    client.StartWait();
                }

                int position;
                // The last buffer must parse as ArchiveLastPackage, and it is left out of the file
                // written next.
                Assert.Equal(RetranslatorCommand.ArchiveLastPackage, buffers.Last().ToRetranslatorCommand(out position));
                File.WriteAllBytes(received, buffers.Take(buffers.Count - 1).SelectMany(b => b).ToArray());
                // 50 frames over two seconds is 25 per second, so no frame was lost or added on
                // the way.
                Assert.Equal("50", TestMedia.Probe(received)["nb_read_frames"]);
            }
            finally
            {
                // Both files are removed even when an assert fails.
                File.Delete(file);
                File.Delete(received);
            }
        }
    }
}
