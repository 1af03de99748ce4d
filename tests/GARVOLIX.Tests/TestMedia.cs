using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace GARVOLIX.Tests
{
    /// <summary>
    /// ffmpeg and ffprobe for the media tests: a test picture, served live or written to a file,
    /// and what ffprobe reads of a file.
    /// </summary>
    internal static class TestMedia
    {
        private const string TestPicture = "-nostdin -loglevel quiet -f lavfi -i testsrc=size=320x240:rate=25 -c:v libx264 -tune zerolatency -g 25 -f matroska ";

        /// <summary>
        /// Serves the test picture live (Matroska over TCP, to the first client) until killed.
        /// </summary>
        public static Process ServeTestPicture(out string url)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();

            url = "tcp://127.0.0.1:" + port;
            var source = Start("ffmpeg", "-re " + TestPicture + url + "?listen=1");
            var deadline = DateTime.Now.AddSeconds(10);
            while (DateTime.Now < deadline && !IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == port))
            {
                Thread.Sleep(100);
            }
            return source;
        }

        public static void WriteTestPicture(string file, int seconds)
        {
            using (var ffmpeg = Start("ffmpeg", "-t " + seconds + " " + TestPicture + "\"" + file + "\""))
            {
                ffmpeg.WaitForExit();
            }
        }

        /// <summary>
        /// The first video stream's codec_name and nb_read_frames, and the duration, by ffprobe; of a live
        /// RTSP link, its first two seconds (over TCP).
        /// </summary>
        public static Dictionary<string, string> Probe(string file)
        {
            var live = file.StartsWith("rtsp://") ? "-rtsp_transport tcp -read_intervals %+2 " : "";
            using (var ffprobe = Start("ffprobe", "-v error -count_frames " + live + "-select_streams v:0 -show_entries stream=codec_name,nb_read_frames:format=duration -of default=nw=1 \"" + file + "\""))
            {
                var lines = ffprobe.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                ffprobe.WaitForExit();
                return lines.Select(l => l.Trim().Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
            }
        }

        private static Process Start(string program, string arguments)
        {
            return Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
        }
    }
}
