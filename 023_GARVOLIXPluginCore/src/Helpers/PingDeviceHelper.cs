/*
 * Checks whether a device is reachable in two stages, an ICMP echo and then a TCP connect to its
 * port, and reports the outcome as a PingHostResult. Both the synchronous and the task-based entry
 * points turn any exception into a result with IsEnabled false.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.PluginCore.Info;
using System.Net.Sockets;

namespace GARVOLIX.PluginCore.Helpers
{
    public class PingDeviceHelper
    {
        public class PingHostResult
        {
            public string Ip { get; private set; }
            public int Port { get; private set; }
            public bool IsEnabled { get; private set; }

            public PingHostResult(string ip, int port, bool isEnabled)
            {
                Ip = ip;
                Port = port;
                IsEnabled = isEnabled;
            }
        }

        public PingHostResult Ping(DeviceInfo deviceInfo)
        {
            try
            {
                // Probes DomainName when Ip is null, but the result always reports Ip and Port as
                // given.
                return new PingHostResult(deviceInfo.Ip, deviceInfo.Port, Ping(deviceInfo.Ip ?? deviceInfo.DomainName, deviceInfo.Port));
            }
            catch
            {
                return new PingHostResult(deviceInfo.Ip, deviceInfo.Port, false);
            }
        }

        public Task<PingHostResult> PingAsync(string ip, int port, CancellationTokenSource tokenSource = null)
        {
            if (tokenSource == null)
            {
                tokenSource = new CancellationTokenSource();
            }

            // The token only stops the task from starting if it is cancelled beforehand. A source
            // created here is never cancelled, and a probe that is already running is not
            // interrupted.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    bool ret = Ping(ip, port);
                    return new PingHostResult(ip, port, ret);
                }
                catch
                {
                    return new PingHostResult(ip, port, false);
                }
            }, tokenSource.Token);
        }

        private bool Ping(string ip, int port)
        {
            using (var pingSender = new Ping())
            {
                // Waits up to 2000 ms for the echo reply, so a host that blocks ICMP is reported
                // as unreachable without its port being tried.
                var reply = pingSender.Send(ip, 2000);
                if (reply == null || reply.Status != IPStatus.Success)
                {
                    return false;
                }
            }

            using (var client = new TcpClient())
            {
                var result = client.BeginConnect(ip, port, null, null);
                var waitHandle = result.AsyncWaitHandle;
                try
                {
                    // Allows five seconds for the connection. After that, EndConnect throws if the
                    // attempt failed, and the public callers catch this and report false.
                    var pingSuccess = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(5), false);
                    if (!pingSuccess)
                    {
                        client.Close();
                        return false;
                    }

                    client.EndConnect(result);
                    return true;
                }
                finally
                {
                    waitHandle.Close();
                }
            }
        }
    }
}
