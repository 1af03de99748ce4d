using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace GARVOLIX.TaskServer.Helpers
{
    /// <summary>
    /// Picks free local TCP ports and remembers each chosen port for 60 seconds, so two callers do
    /// not get the same port before it is bound.
    /// </summary>
    public static class FreePortLocator
    {
        #region Fields

        private const ushort START_PORT_RANGE_VALUE = 20000;
        private const ushort END_PORT_RANGE_VALUE = 65535;
        private static readonly Dictionary<int, DateTime> PendingPorts = new Dictionary<int, DateTime>();
        private static readonly object _getPortLocker = new object();
        private static readonly TimeSpan PendingInterval = TimeSpan.FromSeconds(60);

        #endregion
        
        #region Public static methods

        /// <summary>
        /// Получить первый свободный TCP-порт в диапазоне.
        /// В случае, когда свободный порт не находится, генерируется InvalidOperationException.
        /// </summary>
        public static ushort GetFreeTcpPort(
            ushort startRange = START_PORT_RANGE_VALUE,
            ushort endRange = END_PORT_RANGE_VALUE)
        {
            // The lock serializes calls so that the check for a free port and its reservation
            // happen as one step.
            lock (_getPortLocker)
            {
                //Получение системной информации
                IPGlobalProperties globalProperties = IPGlobalProperties.GetIPGlobalProperties();
                var tcpConnInfoArray = globalProperties.GetActiveTcpListeners();
                var listenerPorts = tcpConnInfoArray.Select(p => p.Port).ToList();
                var tcpConnInfo = globalProperties.GetActiveTcpConnections();
                // Connections in any state except Closed count as in use, including ones that are
                // still closing.
                var usedPorts = tcpConnInfo.Where(p => p.State != TcpState.Closed).Select(p => p.LocalEndPoint.Port).ToList();
                usedPorts.AddRange(listenerPorts.ToArray());
                //Из списка резервированных портов удалить уже занятые
                foreach(var i in PendingPorts.Where(x => usedPorts.Contains(x.Key)).Select(x => x.Key).ToList())
                    PendingPorts.Remove(i);
                //Из списка резервированных портов удалить просроченные
                var now = DateTime.Now;
                foreach (var i in PendingPorts.Where(x => now - x.Value > PendingInterval).Select(x => x.Key).ToList())
                    PendingPorts.Remove(i);
                //Добавление в список занятых портов, порты из списка резервированных
                usedPorts.AddRange(PendingPorts.Keys);
                //Поиск первого свободного порта
                ushort result = 0;
                // The end of the range is exclusive, so by default 65535 is never returned.
                // Example: 20000 and 20001 are in use, so the result is 20002.
                for (ushort i = startRange; i < endRange; i++)
                {
                    if (usedPorts.Contains(i))
                        continue;
                    result = i;
                    break;
                }
                // Исчерпаны все порты в списке
                if (result == 0)
                    throw new InvalidOperationException("GetFreePortForRtspProxy, Out of ports");
                //Добавление результирующего в список резервированных
                PendingPorts.Add(result, DateTime.Now);
                return result;
            }
        }

        #endregion
    }
}
