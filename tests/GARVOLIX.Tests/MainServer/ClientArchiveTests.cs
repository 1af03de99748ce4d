using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Recording;
using GARVOLIX.OnvifCamera;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks.Device;
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingChannels;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.ListServers;
using Xunit;

namespace GARVOLIX.Tests.MainServer
{
    /// <summary>
    /// The archive jobs on the started server through the operator's client code: the archive settings' default
    /// record folder, the camera stand-in added by hand with RTSP, its channel recorded by hand from the cell
    /// menu, its record files in the archive events the player and the export dialog read, and an export of a
    /// range of them. The recording reads the camera through 039's relay, whose native library stubs/RtspRelay
    /// stands in for.
    /// </summary>
    public class ClientArchiveTests : IClassFixture<ClientArchiveTests.Node>
    {
        private const int CameraPort = 41510;
        private readonly Node _node;
        private readonly clConfigServer _server;
        private readonly clChannel _channel;

        /// <summary>The camera stand-in and the folder of its records and exports.</summary>
        public sealed class Node : IDisposable
        {
            private readonly Camera _camera = new Camera(CameraPort, "admin", "admin", CameraPort + 1, 0);
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "garvolix-client-archive-" + Guid.NewGuid().ToString("N"));

            public Node()
            {
                _camera.Start();
            }

            public void Dispose()
            {
                _camera.Dispose();
                if (Directory.Exists(Folder))
                {
                    Directory.Delete(Folder, true);
                }
            }
        }

        public ClientArchiveTests(Node node)
        {
            _node = node;
            _server = TestMainServer.Instance.Login("admin", "admin");
            var device = clDevice.GetAllFromBd().SingleOrDefault(d => d.Port == CameraPort) ?? AddCamera(_server, CameraPort, node.Folder);
            _channel = device.Channels.Single();
        }

        /// <summary>
        /// The archive settings page adds a default record folder (VideoArchiveVm), then the manual add dialog adds
        /// the camera with RTSP: its channel is saved with that folder.
        /// </summary>
        internal static clDevice AddCamera(clConfigServer server, int port, string folder)
        {
            var settings = clArchiveSettings.GetOrCreate(ClientParameters.ConfigurationServerId, server.Guid);
            settings.RecordFolders.Add(new clRecordFolder(server)
                { IsCreated = true, Guid = Guid.NewGuid(), IsAccessible = true, Path = folder, MaxSize = 1L << 30, IsDefault = true, ArchiveSettings = settings });
            settings.SetEdited();
            settings.Save();
            Assert.True(DeviceAddManualClientTask.RunAsync(ClientParameters.ConfigurationServerId, "127.0.0.1", port.ToString(), true, true, "admin", "admin", server.Guid, false)
                .WaitFor(TimeSpan.FromSeconds(90)));
            clDevice device = null;
            Assert.True(SpinWait.SpinUntil(() => (device = clDevice.GetAllFromBd().SingleOrDefault(d => d.Port == port)) != null, 60000), "the camera is not saved");
            TestMainServer.Instance.LoadPerimeter();
            return device;
        }

        [Fact]
        public void ManualRecording_FromTheClient_LeavesRecordFilesInTheArchiveTheClientReads()
        {
            var archive = RecordByHand(_server, _channel);

            Assert.NotEmpty(archive.RecordFiles);
            foreach (var file in archive.RecordFiles)
            {
                Assert.StartsWith(_node.Folder, file.FilePath);
                Assert.Equal("h264", TestMedia.Probe(file.FilePath)["codec_name"]);
            }
        }

        /// <summary>The export dialog's export of a recorded range (LocalArchiveDowloadedHelper): a playable file in the chosen folder.</summary>
        [Fact]
        public void Export_OfARecordedRange_AskedByTheClient_GivesAPlayableFile()
        {
            var archive = RecordByHand(_server, _channel);
            var target = Path.Combine(_node.Folder, "export");
            Directory.CreateDirectory(target);
            var pack = new MarshalLocalPackInfo { ArchiveEvents = new List<MarshalArchiveEvent> { archive.CreateMarshal() }, OutputFormat = "avi", CreateNewFileIfExist = true };

            Assert.True(ClientExportServerTask.RunAsync(_server.ServerId, pack, target).WaitFor(TimeSpan.FromSeconds(120)), "the export does not end");

            var probe = TestMedia.Probe(Assert.Single(Directory.GetFiles(target)));
            Assert.Equal("h264", probe["codec_name"]);
            // The event's record files hold what the camera sent once the recorder had joined it (Matroska left without
            // its duration when the recorder is stopped), so their frames bound the export as far as the event reaches; a
            // stream copy cuts at key frames: up to one GOP of the camera stand-in (50 frames at 25 fps) and a frame less.
            var recorded = Math.Min((archive.StopTime.Value - archive.StartTime).TotalSeconds * 25, archive.RecordFiles.Sum(f => Frames(TestMedia.Probe(f.FilePath))));
            Assert.True(Frames(probe) > recorded - 51, Frames(probe) + " frames of " + recorded);
        }

        private static int Frames(Dictionary<string, string> probe)
        {
            string frames;
            return probe.TryGetValue("nb_read_frames", out frames) ? int.Parse(frames) : 0;
        }

        /// <summary>
        /// The archive settings' record mode tab (ContinuousRecordModeVm, as ContinuousRecordModeView shows it), opened
        /// as the settings window's archive tab opens its third child tab (ArchiveSystemSettingsControlVm.SwitchTabPage;
        /// that tab itself is not built here, its folders tab holds a WPF collection view): the camera's channel set to
        /// record by a schedule is saved with that schedule, and set back to off is saved off.
        /// </summary>
        [Fact]
        public void RecordModeChosenInTheRecordModeTabIsSavedForTheChannel()
        {
            var schedule = new clSchedule { Guid = Guid.NewGuid(), IsCreated = true, Name = "never" };
            schedule.Save();
            var servers = new ListServersControlVm();
            var tab = new ContinuousRecordModeVm(servers);
            servers.Initialization();
            tab.Initialization();

            Assert.Equal(RecordMode.Schedule, SaveRecordMode(tab, RecordMode.Schedule, schedule).RecordSettings.RecordMode);
            Assert.Equal(schedule.Guid, IoCServiceServer.Instance.Get<IChannelImp>().GetByGuid(_channel.Guid).ScheduleGuid);
            Assert.Equal(RecordMode.Stop, SaveRecordMode(tab, RecordMode.Stop, schedule).RecordSettings.RecordMode);
        }

        /// <summary>
        /// The tab's row of the channel once its load has ended, set to the mode and schedule, and what the tab's apply
        /// command runs on its worker (the command itself ends in WPF's CommandManager, which Mono has not); the
        /// channel as the server then holds it.
        /// </summary>
        private MarshalChannel SaveRecordMode(ContinuousRecordModeVm tab, RecordMode mode, clSchedule schedule)
        {
            IContinuousRecordModeChannelVm row = null;
            Assert.True(SpinWait.SpinUntil(() => !tab.IsLoading && (row = tab.ChannelsCollection.ToList().SingleOrDefault(r => r.Channel.Guid == _channel.Guid)) != null, 30000),
                "the channel is not listed");
            row.SelectedRecordMode = mode;
            row.SelectedSchedule = tab.Schedules.Single(s => s.Guid == schedule.Guid);
            Assert.True(((System.Windows.Input.ICommand)tab.ApplyCommand).CanExecute(null));
            typeof(ContinuousRecordModeVm).GetMethod("ApplyInternal", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tab, null);
            Assert.False(row.IsEdit);
            return IoCServiceServer.Instance.Get<IChannelImp>().GetByGuid(_channel.Guid);
        }

        /// <summary>
        /// The cell menu's start and stop of a manual record (BaseSurveillanceCellController), sent through the client's
        /// dispatcher while the server works on its own; returns the channel's manual record event as the player's
        /// playlist reads it (EventFileIntersection), once its record files are finished.
        /// </summary>
        internal static clArchiveEvent RecordByHand(clConfigServer server, clChannel channel, int seconds = 6)
        {
            // The server's own work runs on the server's dispatcher, as in its process: the client's starter put the
            // client's in TaskDispatcher.Instance in this process.
            var client = TaskDispatcher.Instance;
            var from = DateTime.Now.AddSeconds(-1);
            return TestMainServer.OnServer(() =>
            {
                OnClient(client, new RecordingStartServerTask(server.ServerId, channel.CreateMarshal(true), MarshalRecordEventType.ManualRecord));
                // The archive shows a record file once it is finished: the server's recording holder tells when it runs.
                Assert.True(SpinWait.SpinUntil(() => RecordingChannelHolder.Instance.IsRecording(channel.Guid), 60000), "not recording");
                Thread.Sleep(seconds * 1000);
                OnClient(client, new RecordingStopServerTask(server.ServerId, channel.CreateMarshal(true), MarshalRecordEventType.ManualRecord));
                Assert.True(SpinWait.SpinUntil(() => RecordingChannelHolder.Instance.GetTaskIdByChannel(channel.Guid) == null, 30000), "still recording");
                clArchiveEvent archive = null;
                Assert.True(SpinWait.SpinUntil(() => (archive = Archive(server, channel, from).SingleOrDefault()) != null && archive.StopTime != null && archive.RecordFiles.All(f => f.StopRecord != null), 45000),
                    "the record does not end");
                return archive;
            });
        }

        private static IList<clArchiveEvent> Archive(clConfigServer server, clChannel channel, DateTime from)
        {
            return clArchiveEvent.GetArchiveEventsIntersection(server, channel.Guid, from, DateTime.Now.AddMinutes(1), 0, MarshalRecordEventType.ManualRecord);
        }

        /// <summary>As the task's RunAsync starts it, on the client's dispatcher.</summary>
        private static void OnClient(TaskDispatcher client, ClientServerBizTask task)
        {
            task.SetNetworkAsync();
            client.RunTaskAsync(task);
        }
    }
}
