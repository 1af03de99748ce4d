using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Core.Tasks;
using Xunit;

namespace GARVOLIX.Tests.TaskServerCore
{
    /// <summary>
    /// The main server's choice of a stream satellite for a node task (033 ServerNodeResolver, which
    /// MainServerTaskDispatcher asks), with the satellite holder, the satellite poller of the server's start
    /// (SatelliteDispatcher) and the satellite program beside the tests.
    /// </summary>
    public class SatelliteNodeTests : IDisposable
    {
        private const int Vendor = 5;
        private readonly MarshalConfigServer _savedServer = ServerNodeParameters.Instance.CurrentServer;
        private readonly ServerNodeResolver _resolver = new ServerNodeResolver();

        public SatelliteNodeTests()
        {
            ServerNodeParameters.Instance.InitializeFromConfigFile();
            ServerNodeParameters.Instance.LoadConfiguration(new MarshalConfigServer
            {
                ServerId = "main", Protocol = "http", IP = "127.0.0.1",
                ConfigRetranslator = new MarshalConfigRetranslator { Protocol = "tcp", IP = "127.0.0.1", Port = 41501, LowestUdpMulticastAddress = "239.0.0.50", HighestUdpMulticastAddress = "239.0.0.255" }
            });
            CustomRequestInstance.Instance = new CustomRequest();
        }

        public void Dispose()
        {
            SatelliteDispatcher.Instance.Stop();
            foreach (var satellite in SatelliteHolder.Instance.GetAllSatellites().Values)
            {
                SatelliteHolder.Instance.SetInactive(satellite.ServerId);
                SatelliteHolder.Instance.Remove(satellite.ServerId);
                KillProcess(satellite.IdProccess);
            }
            ServerNodeParameters.Instance.LoadConfiguration(_savedServer);
        }

        private static NodeServerOnlineParametersTask NodeTask(string serverId = "main")
        {
            return new NodeServerOnlineParametersTask(serverId, Vendor, new MarshalChannel(), 1);
        }

        private static SatelliteDynamicMetadata ActiveSatellite(int vendorId, ushort port, int executingTasks)
        {
            var satellite = new SatelliteDynamicMetadata("http", "127.0.0.1", port, "vendor" + vendorId, vendorId) { IsActive = true };
            satellite.SetExecutingTaskCount(executingTasks);
            SatelliteHolder.Instance.Register(satellite);
            return satellite;
        }

        private static void KillProcess(int id)
        {
            try
            {
                Process.GetProcessById(id).Kill();
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// A node task of this server goes to an active satellite of its vendor that runs fewer than the task's
        /// MaxTaskOnNode tasks, and then names it; a task naming another server goes to that satellite while it is
        /// active; a task of this server that isn't a node task stays here.
        /// </summary>
        [Fact]
        public void TheSatelliteOfATask_IsOneOfItsVendorWithRoom_OrTheOneItNames()
        {
            var full = ActiveSatellite(Vendor, 41561, 10);
            ActiveSatellite(Vendor + 1, 41562, 0);
            var withRoom = ActiveSatellite(Vendor, 41563, 9);
            var task = NodeTask();

            Assert.True(_resolver.ShouldBeExecutedOnSatellite(task));
            Assert.Same(withRoom, _resolver.GetSatellite(task));
            Assert.Equal(withRoom.ServerId, task.ServerId);
            Assert.False(task.IsWaitRunDynamicNode);

            Assert.Same(full, _resolver.GetSatellite(NodeTask(full.ServerId)));
            SatelliteHolder.Instance.SetInactive(full.ServerId);
            Assert.Null(_resolver.GetSatellite(NodeTask(full.ServerId)));

            Assert.False(_resolver.ShouldBeExecutedOnSatellite(new GARVOLIX.MarshalObjects.Tasks.Recording.RecordingStartServerTask("main", new MarshalChannel(), GARVOLIX.MarshalObjects.Marshal.Archive.MarshalRecordEventType.ManualRecord)));
        }

        /// <summary>
        /// Without a satellite of the vendor that has room, the satellite program is started beside the server for the vendor; the
        /// task waits until the poller has registered it, then names it. Once its process is gone the poller drops it.
        /// </summary>
        [Fact]
        public void WithoutRoom_ASatelliteIsStartedForTheVendor_TheTaskWaitsForItsRegistration_AndAGoneOneIsDropped()
        {
            SatelliteDispatcher.Instance.Start();
            var task = NodeTask();

            var satellite = Assert.IsType<SatelliteDynamicMetadata>(_resolver.GetSatellite(task));

            Assert.Equal(Vendor, satellite.VendorId);
            Assert.True(SatelliteHolder.Instance.IsSatelliteActive(satellite.ServerId));
            Assert.False(satellite.IsWaitRun);
            Assert.Equal(satellite.ServerId, task.ServerId);
            var process = Process.GetProcessById(satellite.IdProccess);
            Assert.Contains("GARVOLIX.StreamServiceConsole.exe", System.IO.File.ReadAllText("/proc/" + process.Id + "/cmdline"));

            process.Kill();
            Assert.True(SpinWait.SpinUntil(() => !SatelliteHolder.Instance.GetAllSatellites().ContainsKey(satellite.ServerId), 10000), "the gone satellite is still held");
        }

        /// <summary>A satellite that ends before it is registered (here nothing polls it) is dropped, and its task is refused.</summary>
        [Fact]
        public void ASatelliteThatEndsBeforeItsRegistration_IsDropped_AndTheTaskRefused()
        {
            var task = NodeTask();

            Assert.Throws<BusinessLogicException>(() => _resolver.GetSatellite(task));
            Assert.Empty(SatelliteHolder.Instance.GetAllSatellites());
            Assert.True(task.IsWaitRunDynamicNode);
        }
    }
}
