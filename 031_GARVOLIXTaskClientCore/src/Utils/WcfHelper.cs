/*
 * Chooses the port the client uses. It takes the ClientPort app setting when present, and
 * otherwise a free TCP port assigned by the operating system. The dispatcher's config file must be
 * set before the call.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;

namespace GARVOLIX.TaskClient.Core.Utils
{
    /// <summary>
    /// Поиск свободного порта (нужно пока не требуется корректировка config-файлов)
    /// </summary>
    /// <remarks>
    /// http://stackoverflow.com/questions/3753861/how-do-you-programmatically-find-an-unused-local-port-in-net-c
    /// http://stackoverflow.com/questions/3284106/c-sharp-net-reading-the-os-tcp-port-range
    /// </remarks>
    public class WcfHelper
    {
        public static ushort FindAvailablePort()
        {
            var clientPortStr = ConfigFileDispatcher.Instance.ConfigFile.GetAppSetting(AppSettingConstants.ClientPort);
            // A setting that cannot be parsed yields 0 instead of falling back to a free port, so
            // "abc" and "70000" both return 0.
            if(clientPortStr!=null)
            {
                ushort port;
                ushort.TryParse(clientPortStr, out port);
                return port;
            }
            // The named mutex makes concurrent callers, including other processes that use the
            // same name, pick ports one at a time.
            var mutex = new Mutex(false, "GARVOLIX.TaskClient.Core.Utils.FindAvailablePort");
            try
            {
                mutex.WaitOne();
                // Binding to port 0 on any address makes the operating system assign an unused
                // port. The socket is closed on return, so the port is free but not held.
                var endPoint = new IPEndPoint(IPAddress.Any, 0);
                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Bind(endPoint);
                    var localEndPoint = (IPEndPoint) socket.LocalEndPoint;
                    return (ushort)localEndPoint.Port;
                }
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }
    }
}
