using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Tasks.Recording;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;
using GARVOLIX.OnvifCamera;
using GARVOLIX.Repository.Archive;
using GARVOLIX.Repository.ArchiveSystemSettings;
using GARVOLIX.Repository.Configs;
using GARVOLIX.Repository.Devices;
using GARVOLIX.Repository.Schedules;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingChannels;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Handlers.Nodes.Recording;
using GARVOLIX.TaskServer.Handlers.Recording;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.TaskServer.TaskServerFacade.RecordFiles;
using GARVOLIX.TaskServer;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    /// <summary>
    /// A channel of the camera stand-in, in the configuration database, recorded through the server's own
    /// classes (by hand through RecordingStartServerTask/RecordingStopServerTask's handlers, and by its
    /// schedule through the archive scheduler): the record files land in the channel's record folder, their
    /// RECORD_FILE rows are found by the client's archive code through the server's facade, the ring cleaner
    /// and the export work on them. The recording reads the camera through 039's relay, whose native library
    /// stubs/RtspRelay stands in for.
    /// </summary>
    public class RecordingOnDatabaseTests : IClassFixture<RecordingOnDatabaseTests.Node>, IDisposable
    {
        private const int RtspPort = 41554;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "garvolix-rec-db-" + Guid.NewGuid().ToString("N"));
        private readonly MarshalConfigServer _server;
        private readonly MarshalChannel _channel;

        /// <summary>
        /// The node, one for the class: the configuration database with this server's rows, its parameters and
        /// handlers as its start sets them, and the camera stand-in (its HTTP prefix stays taken under Mono once
        /// used). One database, since the server's recording queues and caches live as long as the process.
        /// </summary>
        public sealed class Node : IDisposable
        {
            private readonly TestDatabase _database = TestDatabase.Create();
            private readonly Camera _camera = new Camera(41553, "admin", "admin", RtspPort, 0);
            private readonly TaskDispatcher _savedDispatcher = TaskDispatcher.Instance;
            public readonly MarshalConfigServer Server;
            public readonly MarshalArchiveSettings Settings;

            public Node()
            {
                _camera.Start();
                var system = new MarshalConfigSystem(null) { Guid = Guid.NewGuid(), Name = "system" };
                new ConfigSystemRepository().Create(system);
                Server = new MarshalConfigServer { Guid = Guid.NewGuid(), ConfigSystemGuid = system.Guid, ServerId = "rec-node", DisplayName = "rec-node", Protocol = "net.tcp", IP = "127.0.0.1", Port = 41500,
                    ConfigRetranslator = new MarshalConfigRetranslator { Protocol = "tcp", IP = "127.0.0.1", Port = 41501 } };
                new ConfigServerRepository().Create(Server);
                Settings = new MarshalArchiveSettings { Server = Server, Guid = Guid.NewGuid(), ConfigServerGuid = Server.Guid, FileStoreDaysLimit = 30 };
                new ArchiveSettingsRepository().Create(Settings);

                TestServer.Instance.Fakes.Clear();
                ServerNodeParameters.Instance.InitializeFromConfigFile();
                ServerNodeParameters.Instance.LoadConfiguration(Server);
                TaskDispatcher.Instance = new MainServerTaskDispatcher(null);
                ServerTaskHandlerHolder.Instance.RegisterHandlerType("RecordingStartServerTask", typeof(RecordingStartServerHandler));
                ServerTaskHandlerHolder.Instance.RegisterHandlerType("RecordingStopServerTask", typeof(RecordingStopServerHandler));
                ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerStartRecordTask", typeof(NodeServerStartRecordTaskServerHandler));
            }

            public void Dispose()
            {
                TaskDispatcher.Instance = _savedDispatcher;
                _camera.Dispose();
                // The recording queue's timer may hold a connection for a moment.
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    try { _database.Dispose(); return true; }
                    catch (FirebirdSql.Data.FirebirdClient.FbException) { return false; }
                }, 30000), "the test database stays in use");
            }
        }

        /// <summary>A device of the camera stand-in with one channel whose record folder is the test's own, in the database.</summary>
        public RecordingOnDatabaseTests(Node node)
        {
            // In a whole run an earlier test's WCF channel can leave its ambient transaction on the runner's thread,
            // in which these rows would stay uncommitted; the server's own threads have none.
            NoAmbientTransaction.Clear();
            _server = node.Server;
            var folder = new MarshalRecordFolder(_server) { Guid = Guid.NewGuid(), ArchiveSettingGuid = node.Settings.Guid, Path = _folder, MaxSize = 1L << 30 };
            new RecordFolderRepository().Create(folder);
            var device = new MarshalDevice(_server)
            {
                Guid = Guid.NewGuid(), Name = "cam", Ip = "127.0.0.1", Port = 41553, RtspPort = RtspPort, Login = "admin", Password = "admin",
                VendorId = MarshalVendor.Onvif.Id, Vendor = MarshalVendor.Onvif, DeviceTypeId = 2, RtspEnabled = true, DeviceConfigServerGuid = _server.Guid
            };
            new DeviceRepository().Create(device);
            _channel = new MarshalChannel
            {
                Guid = Guid.NewGuid(), Name = "ch1", ChannelNumber = 1, CoupledDevice = device, Vendor = MarshalVendor.Onvif, DeviceGuid = device.Guid, AssignedRecordFolderGuid = folder.Guid,
                RecordSettings = new MarshalChannelRecordSettings { RecordingPacketSize = 100000, RecordStreamType = (int)MarshalStreamTypes.MainStream },
                PreRecordSettings = new MarshalChannelPreRecordSettings(),
                Streams = new List<MarshalStream> { new MarshalStream { Type = MarshalStreamTypes.MainStream, RtspLink = "rtsp://127.0.0.1:" + RtspPort + "/Profile1" } }
            };
            new ChannelRepository().Create(_channel);
            device.Channels = new List<MarshalChannel> { _channel };
        }

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void ManualRecording_LeavesRecordFilesInTheChannelsFolder_WhoseRowsTheClientFindsInTheArchive()
        {
            AssertTheClientFindsTheRecordFiles(RecordByHand());
        }

        /// <summary>
        /// The ring cleaner, asked for room for a new record file in a folder at its limit: the oldest
        /// record files go, with their RECORD_FILE rows, until there is room; the newer ones stay.
        /// </summary>
        [Fact]
        public void RingCleaner_AtTheFoldersLimit_RemovesTheOldestRecordFilesAndTheirRows()
        {
            var from = RecordByHand();
            var files = AssertTheClientFindsTheRecordFiles(from);
            var folder = IoCServiceServer.Instance.Get<IRecordFolderImp>().GetByGuid(_channel.AssignedRecordFolderGuid.Value);
            folder.MaxSize = files.Sum(f => new FileInfo(f).Length);
            var room = new FileInfo(files[0]).Length + 1;

            IoCServiceServer.Instance.Get<IArchiveCleanerManager>().StartSync(folder, room);

            Assert.False(File.Exists(files[0]));
            Assert.True(File.Exists(files[2]), "a newer file went");
            var left = Directory.GetFiles(Path.GetDirectoryName(files[0])).OrderBy(f => f).ToArray();
            Assert.Equal(files.Skip(files.Length - left.Length), left);
            Assert.Equal(left, FindRecordFiles(from).Select(f => f.FilePath).OrderBy(f => f));
        }

        /// <summary>
        /// An export of a range from within the second record file into the third, as the export task asks
        /// the server's exporter for it: the record files are chosen from the database, and the result plays
        /// for that range.
        /// </summary>
        [Fact]
        public void Export_OfARangeOverRecordedFiles_TakesThemFromTheDatabase_AndGivesAPlayableFileOfThatRange()
        {
            var from = RecordByHand();
            AssertTheClientFindsTheRecordFiles(from);
            var rows = FindRecordFiles(from).OrderBy(f => f.StartRecord).ToList();
            var start = rows[1].StartRecord.AddSeconds(0.5);
            var stop = rows[2].StartRecord.AddSeconds(1);
            IoCServiceServer.Instance.Get<ISystemPerimeter>().Add(_channel.CoupledDevice, false);
            var pack = new MarshalLocalPackInfo
            {
                ArchiveEvents = new List<MarshalArchiveEvent> { new MarshalArchiveEvent(_server) { ChannelGuid = _channel.Guid, StartTime = start, StopTime = stop } }
            };

            var output = Assert.Single(IoCServiceServer.Instance.Get<IExporterFactory>().CreateExporter(pack).Export(CancellationToken.None).Result.OutputFiles);
            try
            {
                var probe = TestMedia.Probe(output);
                Assert.Equal("h264", probe["codec_name"]);
                // A stream copy cuts at key frames: up to one GOP (1 s) and a frame more or less.
                Assert.InRange(double.Parse(probe["duration"], CultureInfo.InvariantCulture), (stop - start).TotalSeconds - 1.1, (stop - start).TotalSeconds + 1.1);
            }
            finally
            {
                File.Delete(output);
            }
        }

        /// <summary>
        /// An ONVIF channel records over RTSP only (plug-in 022 opens no stream of its own): the channel of a device added
        /// with RTSP off, recorded by hand, goes to the SDK strategy, whose stream the plug-in refuses. No record file is
        /// written; the recording task's status, as the clients' monitor gets it, says the recording does not go; and once
        /// stopped, the channel records nothing (what the integration's perimeter reads as IsRecordOnline).
        /// </summary>
        [Fact]
        public void ManualRecording_OfAnOnvifChannelWithRtspOff_FailsInItsTaskStatus_AndEndsWithTheChannelNotRecording()
        {
            _channel.CoupledDevice.RtspEnabled = false;
            new RecordingStartServerHandler().Execute(new RecordingStartServerTask(_server.ServerId, _channel, MarshalRecordEventType.ManualRecord));
            StartRecordProgressData status = null;
            Assert.True(SpinWait.SpinUntil(() =>
            {
                // The task's status as the server's task status holder copies it for the clients.
                var task = RecordingChannelHolder.Instance.GetTaskByChannel(_channel.Guid);
                status = task == null ? null : (StartRecordProgressData)task.Clone(BpCloneContext.Status).Progress;
                return status != null && status.IsError;
            }, 20000), "the recording does not fail");
            Assert.Equal(NodeServerStartRecordTask.StageNotRecord, status.StageId);

            new RecordingStopServerHandler().Execute(new RecordingStopServerTask(_server.ServerId, _channel, MarshalRecordEventType.ManualRecord));

            Assert.True(SpinWait.SpinUntil(() => !IoCServiceServer.Instance.Get<IArchiveManager>().GetRecordingTypes(_channel.Guid).Any(), 30000),
                "the channel stays recording");
            Assert.False(Directory.Exists(_folder) && Directory.EnumerateFiles(_folder, "*", SearchOption.AllDirectories).Any(), "a record file is written");
        }

        /// <summary>Records the channel by hand for a few seconds, as the operator's cell menu does; returns when it began.</summary>
        private DateTime RecordByHand()
        {
            var from = DateTime.Now.AddSeconds(-1);
            new RecordingStartServerHandler().Execute(new RecordingStartServerTask(_server.ServerId, _channel, MarshalRecordEventType.ManualRecord));
            Assert.True(SpinWait.SpinUntil(() => RecordingChannelHolder.Instance.IsRecording(_channel.Guid), 20000), "not recording");
            Thread.Sleep(6000);
            new RecordingStopServerHandler().Execute(new RecordingStopServerTask(_server.ServerId, _channel, MarshalRecordEventType.ManualRecord));
            return from;
        }

        /// <summary>
        /// The channel's schedule in the database has an interval from a minute ago to a few seconds on:
        /// the archive scheduler starts the channel's recording at once and stops it at the interval's end.
        /// </summary>
        [Fact]
        public void ScheduledRecording_RunsForTheSchedulesInterval_LeavingRecordFilesTheClientFinds()
        {
            var now = DateTime.Now;
            var scheduler = ScheduleTheChannel(TimeSpan.FromSeconds(10));
            try
            {
                scheduler.Initialization(_channel.Guid);
                Assert.True(SpinWait.SpinUntil(() => RecordingChannelHolder.Instance.IsRecording(_channel.Guid), 20000), "not recording");

                AssertTheClientFindsTheRecordFiles(now.AddSeconds(-1));
            }
            finally
            {
                scheduler.RemoveJob(_channel.Guid);
            }
        }

        /// <summary>
        /// The channel recording by its schedule, whose interval is then saved, as the schedule screen saves it,
        /// to have ended a second ago: the save stops the recording, and the schedule's event has the time its
        /// recording stopped, not the interval's planned stop.
        /// </summary>
        [Fact]
        public void ScheduledRecording_WhoseScheduleIsSavedNoLongerCoveringNow_Stops_AndItsEventHasTheTimeItStopped()
        {
            var scheduler = ScheduleTheChannel(TimeSpan.FromMinutes(2));
            try
            {
                scheduler.Initialization(_channel.Guid);
                Assert.True(SpinWait.SpinUntil(() => RecordingChannelHolder.Instance.IsRecording(_channel.Guid), 20000), "not recording");
                Thread.Sleep(3000);
                var facade = IoCServiceServer.Instance.Get<IScheduleFacade>();
                var schedule = facade.GetScheduleByChannelGuid(_channel.Guid);
                var interval = schedule.DailySchedules.SelectMany(d => d.Intervals).Single();
                var saved = DateTime.Now;
                interval.StopTime = saved.TimeOfDay.Add(TimeSpan.FromSeconds(-1));
                interval.SetEdited();
                schedule.SetEdited();
                facade.Save(schedule);

                Assert.True(SpinWait.SpinUntil(() => RecordingChannelHolder.Instance.GetTaskIdByChannel(_channel.Guid) == null, 20000), "still recording");
                MarshalArchiveEvent archiveEvent = null;
                Assert.True(SpinWait.SpinUntil(() => (archiveEvent = new ArchiveEventRepository().GetByChannel(_channel.Guid).Single()).StopTime != null, 30000), "no stop time");
                Assert.InRange(archiveEvent.StopTime.Value, saved, DateTime.Now);
            }
            finally
            {
                scheduler.RemoveJob(_channel.Guid);
            }
        }

        /// <summary>
        /// The channel linked to a schedule covering now but in record mode off (the mode it was made with): the
        /// schedule's save, as the schedule screen saves it, does not record it.
        /// </summary>
        [Fact]
        public void ChannelInModeOff_LinkedToAScheduleCoveringNow_IsNotRecordedWhenTheScheduleIsSaved()
        {
            var scheduler = ScheduleTheChannel(TimeSpan.FromMinutes(2));
            try
            {
                var facade = IoCServiceServer.Instance.Get<IScheduleFacade>();
                var schedule = facade.GetScheduleByChannelGuid(_channel.Guid);
                schedule.SetEdited();
                facade.Save(schedule);

                Assert.False(SpinWait.SpinUntil(() => RecordingChannelHolder.Instance.GetTaskIdByChannel(_channel.Guid) != null, 10000), "recording");
            }
            finally
            {
                scheduler.RemoveJob(_channel.Guid);
            }
        }

        /// <summary>
        /// The channel's schedule in the database, with an interval today from a minute ago to stopAfter from now.
        /// A day's interval lies within that day: where the interval, or an edit up to a minute past its stop,
        /// would cross midnight, it first waits until the new day has begun.
        /// </summary>
        private IArchiveScheduler ScheduleTheChannel(TimeSpan stopAfter)
        {
            var now = DateTime.Now;
            if (now.TimeOfDay < TimeSpan.FromMinutes(1) || now.TimeOfDay + stopAfter + TimeSpan.FromMinutes(1) >= TimeSpan.FromDays(1))
            {
                Thread.Sleep(now.Date.AddDays(now.TimeOfDay < TimeSpan.FromMinutes(1) ? 0 : 1).AddMinutes(1).AddSeconds(1) - now);
                now = DateTime.Now;
            }
            var schedule = new MarshalSchedule { Guid = Guid.NewGuid(), Name = "now" };
            new ScheduleRepository().Create(schedule);
            var day = new MarshalDailySchedule { Guid = Guid.NewGuid(), ScheduleGuid = schedule.Guid, DayType = (int)now.DayOfWeek };
            new DailyScheduleRepository().Create(day);
            new ScheduleIntervalRepository().Create(new MarshalScheduleInterval
                { Guid = Guid.NewGuid(), DailyScheduleGuid = day.Guid, StartTime = now.TimeOfDay.Add(TimeSpan.FromMinutes(-1)), StopTime = now.TimeOfDay.Add(stopAfter) });
            _channel.ScheduleGuid = schedule.Guid;
            new ChannelRepository().SetScheduleId(_channel);
            // The server's perimeter holds the device, as its start loads it from the database.
            IoCServiceServer.Instance.Get<ISystemPerimeter>().Add(_channel.CoupledDevice, false);
            return IoCServiceServer.Instance.Get<IArchiveScheduler>();
        }

        /// <summary>
        /// Once the channel's recording ends: its record files, each a playable H.264 file, have their
        /// finished RECORD_FILE rows, which the client's archive code gets through the server's facade.
        /// </summary>
        private string[] AssertTheClientFindsTheRecordFiles(DateTime from)
        {
            Assert.True(SpinWait.SpinUntil(() => RecordingChannelHolder.Instance.GetTaskIdByChannel(_channel.Guid) == null, 30000), "still recording");
            var files = Directory.GetFiles(Path.Combine(_folder, _channel.CoupledDevice.Guid.ToString(), "1")).OrderBy(f => f).ToArray();
            Assert.True(files.Length >= 3, files.Length + " record files");
            IList<clRecordFile> found = null;
            Assert.True(SpinWait.SpinUntil(() =>
            {
                found = FindRecordFiles(from);
                return found.Count == files.Length && found.All(f => f.StopRecord != null);
            }, 45000), (found == null ? 0 : found.Count) + " rows for " + files.Length + " files");
            Assert.Equal(files, found.Select(f => f.FilePath).OrderBy(f => f));
            foreach (var file in files)
            {
                Assert.Equal("h264", TestMedia.Probe(file)["codec_name"]);
            }
            return files;
        }

        /// <summary>The channel's record files since then, as the client's archive asks the server's facade for them.</summary>
        private IList<clRecordFile> FindRecordFiles(DateTime from)
        {
            IList<clRecordFile> found = null;
            TestWcfHost.WithServer(typeof(RecordFilesFacade), typeof(IRecordFilesFacade), "RecordFilesFacade", port =>
                found = clRecordFile.GetRecordFilesInInterval(new clConfigServer(_server) { IPRemote = "127.0.0.1", Port = port }, _channel.Guid, from, DateTime.Now));
            return found;
        }
    }
}
