// Stand-in for an ONVIF camera (a device, not rebuilt): see Camera.cs and the README's stubs/ section.
using System;
using System.Threading;

namespace GARVOLIX.OnvifCamera
{
    /// <summary>
    /// GARVOLIX.OnvifCamera.exe &lt;http port&gt; &lt;user&gt; &lt;password&gt; [&lt;rtsp port&gt; [&lt;motion seconds&gt;]]:
    /// runs the camera until Ctrl+C. The RTSP port defaults to the HTTP port + 1; a motion period
    /// above 0 switches the motion detector on and off every that many seconds.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int httpPort, rtspPort = 0, motionSeconds = 0;
            if (args.Length < 3 || !int.TryParse(args[0], out httpPort)
                || (args.Length > 3 && !int.TryParse(args[3], out rtspPort))
                || (args.Length > 4 && !int.TryParse(args[4], out motionSeconds)))
            {
                Console.WriteLine("Usage: GARVOLIX.OnvifCamera.exe <http port> <user> <password> [<rtsp port> [<motion seconds>]]");
                return 1;
            }

            var exit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                exit.Set();
            };
            using (var camera = new Camera(httpPort, args[1], args[2], rtspPort > 0 ? rtspPort : httpPort + 1, motionSeconds))
            {
                camera.Start();
                Console.WriteLine("ONVIF camera at http://*:{0}/onvif/device_service, stream at rtsp://*:{1}/, user {2}", httpPort, camera.RtspPort, args[1]);
                exit.WaitOne();
            }
            return 0;
        }
    }
}
