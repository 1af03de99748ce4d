using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Core.Tasks.Helpers;
using GARVOLIX.TaskServer.Core.Tasks.Locker;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// A client task goes to a satellite when it names a server other than this one and may be
    /// moved there; it runs on that satellite only while the satellite is active. A node task of
    /// this server (<see cref="DynamicClientServerBizTask"/>) goes to a satellite of its vendor,
    /// started beside the server when none of them has room.
    /// </summary>
    public class ServerNodeResolver : IServerNodeResolver
    {
        /// <summary>
        /// The satellite program, beside the server's.
        /// </summary>
        private const string SatelliteProgram = "GARVOLIX.StreamServiceConsole.exe";

        public bool ShouldBeExecutedOnSatellite(IClientServerBizTask task)
        {
            if (task.DontChangeServerNode || string.IsNullOrEmpty(task.ServerId))
                return false;
            return task.Task is DynamicClientServerBizTask || task.ServerId != ServerNodeParameters.Instance.CurrentServer.ServerId;
        }

        public SatelliteMetadata GetSatellite(BizTask task)
        {
            var clientTask = task as IClientServerBizTask;
            if (clientTask == null)
                return null;

            var dynamicTask = task as DynamicClientServerBizTask;
            if (dynamicTask != null && clientTask.ServerId == ServerNodeParameters.Instance.CurrentServer.ServerId)
                return GetDynamicSatellite(dynamicTask);

            SatelliteMetadata satellite = SatelliteHolder.Instance.GetByServerId(clientTask.ServerId);
            if (satellite == null || !SatelliteHolder.Instance.IsSatelliteActive(satellite.ServerId))
                return null;
            return satellite;
        }

        /// <summary>
        /// One vendor's choice at a time: a satellite of the vendor that runs fewer than the task's
        /// MaxTaskOnNode tasks (active, or started and not yet registered), or a new one. While the
        /// task waits for its node, the poller's registration of the satellite is awaited; one whose
        /// process ends first is dropped. The task then names the satellite.
        /// </summary>
        private static SatelliteMetadata GetDynamicSatellite(DynamicClientServerBizTask task)
        {
            SatelliteDynamicMetadata satellite = new DynamicNodeLocker(task.VendorId).Enter(() =>
            {
                var sm = SatelliteHolder.Instance.GetAllSatellites<SatelliteDynamicMetadata>().FirstOrDefault(s => s.VendorId == task.VendorId
                    && (s.IsWaitRun || SatelliteHolder.Instance.IsSatelliteActive(s.ServerId)) && s.GetExecutingTasksCount() < task.MaxTaskOnNode)
                    ?? StartSatellite(task.VendorId);
                // The poller clears the process id of a satellite it can't reach yet.
                var idProcess = sm.IdProccess;

                while (task.IsWaitRunDynamicNode && !SatelliteHolder.Instance.IsSatelliteActive(sm.ServerId))
                {
                    if (Process.GetProcesses().All(p => p.Id != idProcess))
                    {
                        SatelliteHolder.Instance.Remove(sm.ServerId);
                        throw new BusinessLogicException(MultiNodes.Resources.MultiserverResources.ServerUnavailable);
                    }
                    Thread.Sleep(250);
                }
                return sm;
            });

            task.ServerId = satellite.ServerId;
            task.IsWaitRunDynamicNode = false;
            return satellite;
        }

        /// <summary>
        /// Starts the satellite program for the vendor on a free port of this server's address, as
        /// this process's child with this server's relay settings, and registers it to be polled.
        /// </summary>
        private static SatelliteDynamicMetadata StartSatellite(int vendorId)
        {
            var server = ServerNodeParameters.Instance.CurrentServer;
            var translator = server.ConfigRetranslator;

            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            var port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // This server's address as its clients reach it (the machine's own for 0.0.0.0).
            var ip = WCFAutomationHelper.GetServerIp(server.IP, IPAddressExtensions.GetAllExternalNetworkAddress()
                .Select(address => new MarshalServerIp(address, IPAddressExtensions.GetSubnetMask(address))));

            var sm = new SatelliteDynamicMetadata(server.Protocol, ip, port, "vendor" + vendorId, vendorId);
            var args = new DinamycProcessArgsHelper(Process.GetCurrentProcess().Id, server.Protocol, ip, port,
                translator.Protocol, translator.IP, translator.Port, translator.LowestUdpMulticastAddress, translator.HighestUdpMulticastAddress, sm.Role);
            sm.IdProccess = ProcessStarter.StartProcess(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SatelliteProgram), args.ConvertToStringArgs());
            SatelliteHolder.Instance.Register(sm);
            return sm;
        }
    }
}
