using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.Task.Core.Wcf.Holders.Items;

namespace GARVOLIX.Task.Core.Wcf
{
    /// <summary>
    /// стартер, тупо поднимающий хосты и хранящий их
    /// </summary>
    public class WcfStarter
    {
        #region Fields

        /// <summary>
        /// Shared by every caller for the life of the process. Access is not synchronised.
        /// </summary>
        private static readonly List<ServiceHost> _hosts;

        #endregion

        #region Static

        static WcfStarter()
        {
            _hosts = new List<ServiceHost>();
        }

        #endregion

        /// <summary>
        /// Старт поднятия сервисов
        /// </summary>
        public static void StartHosts(IEnumerable<BaseNodeItem> services, EndpointElementBase config, IServiceThrottlingBehaviorElement throtlingConfig = null, NetTcpBindingElement netTcpBinding = null)
        {
            //ждем когда освободим этот порт
            WaitIfPortUsed(config.Port);
            
            // If one service fails to open, the hosts already opened stay in the list and open,
            // and the rest are skipped.
            foreach (var service in services)
            {
                // Each item is passed itself as the service data. Mono's net.tcp listener leaves a transaction of its
                // own as the opening thread's ambient one (as the channel factories do, NodeBaseMetadata): the thread keeps its own.
                var ambient = System.Transactions.Transaction.Current;
                var host = service.OpenHost(service, config, throtlingConfig, netTcpBinding);
                System.Transactions.Transaction.Current = ambient;
                _hosts.Add(host);
            }
        }

        /// <summary>
        /// Закрытие всех хостов
        /// </summary>
        public static void Close()
        {
            // A faulted host, or one whose Close throws, is aborted so the rest still close.
            foreach (var host in _hosts)
            {
                if (host.State == CommunicationState.Faulted)
                {
                    host.Abort();
                    continue;
                }

                try
                {
                    host.Close();
                }
                catch (CommunicationException)
                {
                    host.Abort();
                }
                catch (System.TimeoutException)
                {
                    host.Abort();
                }
            }

            _hosts.Clear();
        }

        /// <summary>
        /// Подождать пока порт отпустят
        /// </summary>
        /// <param name="port"></param>
        /// <param name="waitSecond"></param>
        private static void WaitIfPortUsed(int port, int waitSecond = 60)
        {
            // Checks every 500 ms for up to waitSecond seconds (60 by default, so about 120
            // checks), then throws if the port is still in use.
            var start = System.DateTime.Now;

            while ((System.DateTime.Now - start).TotalSeconds <= waitSecond)
            {
                if (!PortIsUse(port))
                {
                    return;
                }

                Thread.Sleep(500);
            }

            throw new BusinessLogicException(string.Format(TaskCoreResources.WaitIfPortUseError, port));
        }

        /// <summary>
        /// Проверка занятости порта
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private static bool PortIsUse(int port)
        {
            var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();

            // Mono lists every socket on the port among the listeners, a stopped server's TIME_WAIT ones too (which
            // its HTTP listener binds over): there only the listening ones count.
            if (System.Type.GetType("Mono.Runtime") != null)
            {
                return ipGlobalProperties.GetActiveTcpConnections().Any(c => c.State == TcpState.Listen && c.LocalEndPoint.Port == port);
            }

            // Only TCP listeners are checked, on any local address, so an HTTP.sys registration on
            // the port is not detected.
            var tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();

            // Check if the port is in use
            return tcpConnInfoArray.Any(p => p.Port == port);
        }
    }
}
