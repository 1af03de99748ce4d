/*
 * Runs the real RTSP recording and export code against a live test stream. The Recording fixture
 * is built once for the class and shared by all its tests. It records until the second record file
 * has started, plus 2.5 s, and keeps one MarshalRecordFile for each file whose save validation
 * passed. The export tests give those files, plus a row for a file still recording, to a faked
 * repository and run the server's exporter. The last test checks how the pool handles a lost
 * stream on a source of its own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderException;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    /// <summary>
    /// A test picture that ffmpeg serves is recorded through 032's RTSP recording strategy into
    /// record files, and a time range of them is exported through 032's export. In the server the
    /// strategy's link comes from the LIVE555 relay (039), which is not here, and the record files'
    /// rows and the channel come from the database: the strategy below takes the recorder for the
    /// served URL from the pool itself, and the repository and perimeter are fakes.
    /// </summary>
    public class ArchiveMediaTests : IClassFixture<ArchiveMediaTests.Recording>
    {
        private readonly Recording _recording;

        public ArchiveMediaTests(Recording recording)
        {
            _recording = recording;
        }

        [Fact]
        public void Recording_WritesPlayableRecordFiles_AndGoesOnInANewFileOnceThePacketSizeIsReached()
        {
            // Two files or more show that the recording rolled over into a new file at least once;
            // the count is the failure message.
            Assert.True(_recording.Files.Count >= 2, _recording.Files.Count + " record files");
            foreach (var file in _recording.Files)
            {
                Assert.Equal(Path.Combine(_recording.Folder, _recording.Channel.CoupledDevice.Guid.ToString(), "1"), Path.GetDirectoryName(file.FilePath));
                // Probe reads the file's video stream; checking codec and frame count on every
                // file shows that each holds decodable h264 frames, not just the first.
                var probe = TestMedia.Probe(file.FilePath);
                Assert.Equal("h264", probe["codec_name"]);
                Assert.True(int.Parse(probe["nb_read_frames"]) >= 25, file.FilePath + ": " + probe["nb_read_frames"] + " frames");
            }
            // Only the first file is held to the packet size: it was closed by the rollover, while
            // the last one ends when the fixture stops recording and may be shorter.
            Assert.True(new FileInfo(_recording.Files[0].FilePath).Length >= _recording.Channel.RecordSettings.RecordingPacketSize);
        }

        [Fact]
        public void Export_OfATimeRangeOverTwoRecordFiles_GivesOnePlayableFileOfThatRange_LeavingOutTheFileStillRecording()
        {
            var first = _recording.Files[0];
            var second = _recording.Files[1];
            // A row for a file still recording: it has no StopRecord, so the fake repository
            // treats it as running to DateTime.MaxValue and returns it for any range after its
            // start; the exporter must leave it out.
            var still = new MarshalRecordFile(new MarshalConfigServer()) { ChannelGuid = first.ChannelGuid, FilePath = first.FilePath, StartRecord = second.StartRecord };
            var from = first.StartRecord.AddSeconds(1);
            // The range starts 1 s into the first file and ends 1.5 s into the second, so it spans
            // the rollover; for example, if the second file starts 2 s after the first, the range
            // is 2.5 s long.
            var to = second.StartRecord.AddSeconds(1.5);

            // All the pieces of the range must come out joined into exactly one file.
            var output = Assert.Single(Export(from, to, _recording.Files.Concat(new[] { still })));
            try
            {
                var probe = TestMedia.Probe(output);
                Assert.Equal("h264", probe["codec_name"]);
                // For a 2.5 s range the accepted duration runs from 1.4 s to 3.6 s.
                var duration = double.Parse(probe["duration"], CultureInfo.InvariantCulture);
                // A stream copy cuts at key frames: up to one GOP (1 s) and a frame more or less.
                Assert.InRange(duration, (to - from).TotalSeconds - 1.1, (to - from).TotalSeconds + 1.1);
            }
            finally
            {
                // Each export writes a new output file, which is removed whether or not the checks
                // pass.
                File.Delete(output);
            }
        }

        [Fact]
        public void Export_WithNoFinishedRecordFileInTheRange_FailsAsNothingToPack()
        {
            // The only row is a file still recording, started now, so the range from now to 5 s
            // later holds no finished file.
            var still = new MarshalRecordFile(new MarshalConfigServer()) { ChannelGuid = _recording.Channel.Guid, FilePath = _recording.Files[0].FilePath, StartRecord = DateTime.Now };

            // Export blocks on the exporter's Task with Result, which wraps the failure in an
            // AggregateException whose cause is PackingNotFoundException.
            var error = Assert.Throws<AggregateException>(() => Export(DateTime.Now, DateTime.Now.AddSeconds(5), new[] { still }));
            Assert.IsType<PackingNotFoundException>(error.InnerException);
        }

        [Fact]
        public void Recorder_ReportsALostStream_AndThePoolGivesTheLinkANewRecorder()
        {
            string url;
            // The test serves its own source, because the fixture has already killed its source by
            // the time the tests run.
            using (var source = TestMedia.ServeTestPicture(out url))
            {
                // The recorder is taken from the pool for the URL, the same way UrlRtspStrategy
                // gets its recorder; the callback does nothing and the other arguments are passed
                // as they stand.
                var recorder = RecordingPoolRtsp.GetRecord(url, TimeSpan.FromSeconds(10), (message, args) => { }, true);
                string error = null;
                var lost = new ManualResetEventSlim(false);
                // Subscribed before Start, so an error raised right after start is not missed; the
                // event may come from another thread, hence the ManualResetEventSlim.
                recorder.OnErrorOccured += (link, message) =>
                {
                    error = message;
                    lost.Set();
                };
                try
                {
                    Assert.True(recorder.Start());
                    // Killing the serving process cuts the stream under a running recorder.
                    source.Kill();

                    Assert.True(lost.Wait(TimeSpan.FromSeconds(15)));
                    // The recorder must report the loss with the message Disconnect within 15 s.
                    Assert.Equal("Disconnect", error);
                    // After the loss the pool gives a different recorder for the same URL, so a
                    // caller asking again does not get the lost one.
                    Assert.NotSame(recorder, RecordingPoolRtsp.GetRecord(url, TimeSpan.FromSeconds(10), (message, args) => { }, true));
                }
                finally
                {
                    // Stopped whether or not the asserts pass, so no recorder is left running.
                    recorder.Stop();
                }
            }
        }

        /// <summary>
        /// Runs the server's export of the channel's range (IExporterFactory, as ExportServerTaskHandler
        /// does), the repository holding the given record files; returns the exported files.
        /// </summary>
        private List<string> Export(DateTime from, DateTime to, IEnumerable<MarshalRecordFile> records)
        {
            // Read at the node's start (ServerParamImp): the export steps take TempPackDirectory from it.
            ServerNodeParameters.Instance.InitializeFromConfigFile(false);
            // The fake returns the rows that overlap the requested range, args[1] to args[2]: a
            // row counts if it starts before the end and stops after the start, and a missing
            // StopRecord counts as never stopping. For example, the still-recording row of the
            // first export test starts at the second file's start, which is before the range ends
            // 1.5 s later, so it is returned.
            TestServer.Instance.Fake<IRecordFileRepository>(TestServer.Call("GetRecordFilesInInterval", args =>
                records.Where(r => r.StartRecord < (DateTime) args[2] && (r.StopRecord ?? DateTime.MaxValue) > (DateTime) args[1]).ToList()));
            // Every channel lookup returns the fixture's channel, whatever is asked for.
            TestServer.Instance.Fake<ISystemPerimeter>(TestServer.Call("GetChannel", args => _recording.Channel));

            // One archive event on the channel, with the range's start and stop, describes what to
            // export.
            var pack = new MarshalLocalPackInfo
            {
                ArchiveEvents = new List<MarshalArchiveEvent>
                {
                    new MarshalArchiveEvent(new MarshalConfigServer()) { ChannelGuid = _recording.Channel.Guid, StartTime = from, StopTime = to }
                }
            };
            // Created from the pack through the server's IoC container; the call below blocks
            // until the export ends.
            var exporter = IoCServiceServer.Instance.Get<IExporterFactory>().CreateExporter(pack);
            return exporter.Export(CancellationToken.None).Result.OutputFiles.ToList();
        }

        /// <summary>
        /// Records the served test picture for a few seconds, with a packet size that is reached
        /// after about two, into two record files or more.
        /// </summary>
        public class Recording : IDisposable
        {
            /// <summary>
            /// A folder of its own for each fixture, removed with its contents on Dispose.
            /// </summary>
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "garvolix-media-" + Guid.NewGuid().ToString("N"));
            public readonly MarshalChannel Channel;
            public readonly List<MarshalRecordFile> Files = new List<MarshalRecordFile>();

            public Recording()
            {
                var device = new MarshalDevice(null) { Guid = Guid.NewGuid(), Name = "cam", RtspEnabled = true, Vendor = MarshalVendor.Dahua };
                // RecordingPacketSize is the size the first test expects a record file to reach
                // before the next one begins.
                Channel = new MarshalChannel
                {
                    Guid = Guid.NewGuid(),
                    Name = "ch1",
                    ChannelNumber = 1,
                    CoupledDevice = device,
                    RecordSettings = new MarshalChannelRecordSettings { RecordingPacketSize = 12000 },
                    PreRecordSettings = new MarshalChannelPreRecordSettings()
                };
                // The positional flags and numbers are passed as they stand; the cleaner and event
                // manager are stubs.
                var strategyParams = new RecordingPackageStrategyParams(new MarshalRecordFolder { Path = Folder }, Channel, null,
                    TestServer.Stub<IArchiveCleanerManager>(), TestServer.Stub<IRecordingEventManager>(), false, true,
                    new CancellationTokenSource(), 0, true, true);

                string url;
                // Start times are kept by file path, because the event that reports a saved file
                // is the one that needs the file's start.
                var starts = new Dictionary<string, DateTime>();
                var secondStarted = new ManualResetEventSlim(false);
                using (var source = TestMedia.ServeTestPicture(out url))
                using (var strategy = new UrlRtspStrategy(strategyParams, url) { IsWriteConstantly = true })
                {
                    // An event with IsStarted announces a new file. One without it and with
                    // AfterSaveValidationPassed reports a file that was saved and validated, and
                    // only those become Files.
                    strategy.OnRecordStartedChanged += (sender, e) =>
                    {
                        if (e.IsStarted)
                        {
                            starts[e.RecordingParams.Path] = e.RecordingParams.StartDate;
                            // The second start means the first file has rolled over.
                            if (starts.Count == 2) secondStarted.Set();
                        }
                        else if (e.RecordingParams.AfterSaveValidationPassed)
                        {
                            // StopRecord is the time the save is reported, not a time read from
                            // the file.
                            Files.Add(new MarshalRecordFile(new MarshalConfigServer())
                            {
                                ChannelGuid = Channel.Guid,
                                FilePath = e.RecordingParams.Path,
                                StartRecord = starts[e.RecordingParams.Path],
                                StopRecord = DateTime.Now
                            });
                        }
                    };
                    // Starts recording without blocking; the wait below holds the fixture until
                    // the rollover.
                    strategy.StartAsync();
                    // If no second file starts within 30 s the fixture stops anyway, so the tests
                    // fail on the file count instead of hanging.
                    if (secondStarted.Wait(TimeSpan.FromSeconds(30)))
                    {
                        // Another 2.5 s of recording gives the second file content past the point
                        // 1.5 s into it where the export test's range ends.
                        Thread.Sleep(2500);
                    }
                    // Recording is stopped before the source is killed, so the files end through
                    // Stop and not through the lost-stream error the last test triggers.
                    strategy.Stop();
                    source.Kill();
                }
            }

            public void Dispose()
            {
                // The folder may not exist if nothing was written.
                if (Directory.Exists(Folder))
                {
                    Directory.Delete(Folder, true);
                }
            }
        }

        /// <summary>
        /// RecordingPackageRtsp, with the link given: the start takes the recorder for it from the
        /// pool and subscribes to it, as StartNewStream does with the link the relay gives.
        /// </summary>
        private class UrlRtspStrategy : RecordingPackageRtsp
        {
            private readonly string _url;

            public UrlRtspStrategy(RecordingPackageStrategyParams strategyParams, string url) : base(strategyParams)
            {
                _url = url;
            }

            /// <summary>
            /// Replaces the base's start, which works with the link the relay gives: it takes the
            /// recorder for the served URL, sets the base's private fields the recording reads,
            /// hooks the base's private data and header callbacks to the recorder, and then starts
            /// it.
            /// </summary>
            protected override StartStreamInfo StartNewStream(MarshalChannel mChannel)
            {
                var recorder = RecordingPoolRtsp.GetRecord(_url, TimeSpan.FromSeconds(10), (message, args) => { }, true);
                // The fields are set by name through reflection, so renaming
                // _isNeedWriteNewStream, _rtsp or _recorder in RecordingPackageRtsp makes GetField
                // return null and this throw at run time. The write flag comes out true in the
                // fixture, where IsWriteConstantly is set.
                Set("_isNeedWriteNewStream", IsWriteConstantly || IsWriteEvent);
                Set("_rtsp", _url);
                Set("_recorder", recorder);
                // The callbacks are attached before Start, so the first header and data reach the
                // base.
                recorder.OnReceiveDataCallback += Handler<RtspRecorder.ExternalReceiveDataCallback>("RealDataCallBack");
                recorder.OnReceiveHeaderCallback += Handler<RtspRecorder.ExternalReceiveHeaderCallback>("ReceiveHeaderCallback");
                recorder.Start();
                return null;
            }

            private void Set(string field, object value)
            {
                // Looks the field up on RecordingPackageRtsp itself, because a base type's private
                // fields are not found through the derived type.
                typeof(RecordingPackageRtsp).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, value);
            }

            private T Handler<T>(string method) where T : class
            {
                // Binds the base's private method to this instance as a delegate of type T;
                // Delegate.CreateDelegate throws if the method's signature does not fit T.
                return Delegate.CreateDelegate(typeof(T), this,
                    typeof(RecordingPackageRtsp).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)) as T;
            }
        }
    }
}
