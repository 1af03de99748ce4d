using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeAll;
using GARVOLIX.MarshalObjects.Tasks.Recording;
using GARVOLIX.OnvifCamera;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingChannels;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The stream satellites of the started server (the program GARVOLIX.StreamServiceConsole.exe, parts 027, 035, 034):
    /// channels of one vendor recorded by hand through the operator's client code run in one satellite the server starts
    /// for the vendor, their record files land in the channels' record folder and in the archive the client reads, and
    /// the stop ends them there; a satellite the server's mainserver.settings name (the tests' App.config), started as
    /// the README says, stays active and takes a task that names it.
    /// </summary>
    public class ClientSatelliteTests : IClassFixture<ClientSatelliteTests.Node>
    {
        private const int CameraPort = 41530;
        private const int SecondCameraPort = 41532;
        private const int SatellitePort = 41540;
        private readonly Node _node;
        private readonly clConfigServer _server;
        private readonly clChannel[] _channels;
        private readonly TaskDispatcher _client;

        /// <summary>Two cameras of one vendor and the folder of their records.</summary>
        public sealed class Node : IDisposable
        {
            private readonly Camera[] _cameras = { new Camera(CameraPort, "admin", "admin", CameraPort + 1, 0), new Camera(SecondCameraPort, "admin", "admin", SecondCameraPort + 1, 0) };
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "garvolix-client-satellite-" + Guid.NewGuid().ToString("N"));

            public Node()
            {
                foreach (var camera in _cameras)
                {
                    camera.Start();
                }
            }

            public void Dispose()
            {
                foreach (var camera in _cameras)
                {
                    camera.Dispose();
                }
                if (Directory.Exists(Folder))
                {
                    Directory.Delete(Folder, true);
                }
            }
        }

        public ClientSatelliteTests(Node node)
        {
            _node = node;
            _server = TestMainServer.Instance.Login("admin", "admin");
            _client = TaskDispatcher.Instance;
            _channels = new[] { CameraPort, SecondCameraPort }
                .Select(port => (clDevice.GetAllFromBd().SingleOrDefault(d => d.Port == port) ?? ClientArchiveTests.AddCamera(_server, port, node.Folder)).Channels.Single())
                .ToArray();
        }

        /// <summary>
        /// The server's record tasks start on its own dispatcher, which the test process holds in TaskDispatcher.Instance
        /// while the client's record start and stop run.
        /// </summary>
        [Fact]
        public void ChannelsOfOneVendor_RecordedByHand_RunInOneSatelliteStartedForTheVendor_AndTheStopEndsThemThere()
        {
            TestMainServer.OnServer(RecordByHandInASatellite);
        }

        private int RecordByHandInASatellite()
        {
            var from = DateTime.Now.AddSeconds(-1);
            OnClient(channel => new RecordingStartServerTask(_server.ServerId, channel.CreateMarshal(true), MarshalRecordEventType.ManualRecord));
            Assert.True(SpinWait.SpinUntil(() => _channels.All(channel => RecordingChannelHolder.Instance.IsRecording(channel.Guid)), 60000), "not recording");

            var satellite = Assert.Single(SatelliteHolder.Instance.GetAllSatellites<SatelliteDynamicMetadata>());
            Assert.Equal(MarshalVendor.Onvif.Id, satellite.VendorId);
            Assert.Contains("GARVOLIX.StreamServiceConsole.exe", File.ReadAllText("/proc/" + satellite.IdProccess + "/cmdline"));
            // In a session of its own (as CREATE_NO_WINDOW gives it a console of its own): the Ctrl+C of the server's terminal doesn't reach it.
            Func<object, string> session = pid => File.ReadAllText("/proc/" + pid + "/stat").Split(')')[1].Split(' ')[4];
            Assert.NotEqual(session("self"), session(satellite.IdProccess));
            Assert.All(_channels, channel => Assert.Equal(satellite.ServerId, RecordingChannelHolder.Instance.GetTaskByChannel(channel.Guid).ServerId));
            Thread.Sleep(6000);

            OnClient(channel => new RecordingStopServerTask(_server.ServerId, channel.CreateMarshal(true), MarshalRecordEventType.ManualRecord));
            Assert.True(SpinWait.SpinUntil(() => _channels.All(channel => RecordingChannelHolder.Instance.GetTaskIdByChannel(channel.Guid) == null), 30000), "still recording");
            // As the satellite reports it.
            Assert.True(SpinWait.SpinUntil(() => satellite.GetExecutingTasksCount() == 0, 10000), "the satellite still runs a task");
            foreach (var channel in _channels)
            {
                clArchiveEvent archive = null;
                Assert.True(SpinWait.SpinUntil(() => (archive = clArchiveEvent.GetArchiveEventsIntersection(_server, channel.Guid, from, DateTime.Now.AddMinutes(1), 0, MarshalRecordEventType.ManualRecord)
                    .SingleOrDefault()) != null && archive.StopTime != null && archive.RecordFiles.Any() && archive.RecordFiles.All(f => f.StopRecord != null), 45000), "the record does not end");
                foreach (var file in archive.RecordFiles)
                {
                    Assert.StartsWith(_node.Folder, file.FilePath);
                    Assert.Equal("h264", TestMedia.Probe(file.FilePath)["codec_name"]);
                }
            }
            return 0;
        }

        [Fact]
        public void ASatelliteOfTheSettings_StartedByHand_StaysActive_AndTakesATaskThatNamesIt()
        {
            var satellite = SatelliteHolder.Instance.GetAllSatellites().Values.Single(s => s.Port == SatellitePort);
            using (var program = StartSatelliteProgram())
            {
                try
                {
                    Assert.True(SpinWait.SpinUntil(() => SatelliteHolder.Instance.IsSatelliteActive(satellite.ServerId), 15000), "not active");
                    Thread.Sleep(3000);
                    Assert.True(SatelliteHolder.Instance.IsSatelliteActive(satellite.ServerId), "no longer active");

                    var task = new NodeServerDeviceReconnectServerTask(satellite.ServerId, clDevice.GetAllFromBd().Single(d => d.Port == CameraPort).CreateMarshal());
                    var done = TestMainServer.OnServer(() => TestMainServer.ServerDispatcher.RunTask(task));

                    Assert.Equal(BpRunningNode.Type.Satellite, done.Node.NodeType);
                    Assert.Equal(BpStatus.Completed, done.Status);
                }
                finally
                {
                    program.Kill();
                }
            }
        }

        [Fact]
        public void ATaskRunOnASatelliteOfTheSettings_NamesThatSatelliteAsItsNode()
        {
            var satellite = SatelliteHolder.Instance.GetAllSatellites().Values.Single(s => s.Port == SatellitePort);
            Assert.True(SpinWait.SpinUntil(() => !SatelliteHolder.Instance.IsSatelliteActive(satellite.ServerId), 15000), "still active");
            using (var program = StartSatelliteProgram())
            {
                try
                {
                    Assert.True(SpinWait.SpinUntil(() => SatelliteHolder.Instance.IsSatelliteActive(satellite.ServerId), 15000), "not active");
                    var task = new NodeServerDeviceReconnectServerTask(satellite.ServerId, clDevice.GetAllFromBd().Single(d => d.Port == CameraPort).CreateMarshal());

                    Assert.Equal(satellite.ServerId, TestMainServer.OnServer(() => TestMainServer.ServerDispatcher.RunTask(task)).Node.NodeName);
                }
                finally
                {
                    program.Kill();
                }
            }
        }

        /// <summary>The satellite program of the settings' satellite, started by hand as the README starts it.</summary>
        private static Process StartSatelliteProgram()
        {
            var start = new ProcessStartInfo("mono", string.Format("GARVOLIX.StreamServiceConsole.exe {0} http 127.0.0.1 {1} tcp 127.0.0.1 {2} 239.0.0.1 239.0.0.10 recording",
                Process.GetCurrentProcess().Id, SatellitePort, SatellitePort + 1)) { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        /// <summary>As the cell menu's record start and stop run their tasks (see ClientArchiveTests), for each channel.</summary>
        private void OnClient(Func<clChannel, ClientServerBizTask> task)
        {
            foreach (var channel in _channels)
            {
                var clientTask = task(channel);
                clientTask.SetNetworkAsync();
                _client.RunTaskAsync(clientTask);
            }
        }
    }
}
