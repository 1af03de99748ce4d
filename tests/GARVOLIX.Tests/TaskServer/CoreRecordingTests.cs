/*
 * Tests for the server's recording side: how the strategy context picks the RTSP package writer,
 * the RTSP package's file lifecycle and header handling, the channel holder and status cache,
 * RecordService's stop and control pass, the ordering of recording events, and the record task's
 * error report. OpenRtspStrategy drives RecordingPackageRtsp's non-public callbacks through
 * reflection to open and close packages with no camera, and NullProxy stands in for each service
 * interface, returning defaults or a per-call answer. Tests that swap TaskDispatcher.Instance, the
 * record task's handler or the server parameters restore them in finally blocks, since these are
 * process-wide. Files go under a per-instance temporary folder removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.TaskServer.ArchiveService.Recording;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingChannels;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Handlers.Nodes.Recording;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class CoreRecordingTests : IDisposable
    {
        /// <summary>
        /// Unique per instance; Dispose checks that it exists because a test that opens no package
        /// may never create it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "garvolix-core-rec-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Theory]
        [InlineData("RecordingPackageRtsp", false)]
        [InlineData("Auto", true)]
        [InlineData("NoSuchStrategy", false)]
        public void StrategyContext_PicksRtspByNameByRtspDeviceAndForUnknownNames(string strategyType, bool rtspEnabled)
        {
            // All three cases expect RecordingPackageRtsp: a choice by name, Auto with an
            // RTSP-enabled device, and an unknown name; the using block disposes the strategy that
            // was picked.
            using (var strategy = new RecordingPackageStrategyContext().GetStrategy(MakeParams(rtspEnabled), strategyType))
            {
                Assert.IsType<RecordingPackageRtsp>(strategy);
            }
        }

        [Fact]
        public void RtspPackage_OpensFileUnderDeviceAndChannel_DropsItOnCloseWhenTooSmall()
        {
            var recordParams = MakeParams(true);
            var events = new List<RecordStartedEventArgs>();
            using (var strategy = new OpenRtspStrategy(recordParams) { IsWriteConstantly = true })
            {
                // Collects the start and stop notifications so their order and contents can be
                // checked after closing.
                strategy.OnRecordStartedChanged += (sender, e) => events.Add(e);

                Assert.True(strategy.OpenPackage());
                var path = strategy.Path;
                // The package directory is the record folder, then the device's guid, then the
                // channel number 3 that MakeParams sets.
                Assert.Equal(Path.Combine(_folder, recordParams.Channel.CoupledDevice.Guid.ToString(), "3"), Path.GetDirectoryName(path));
                Assert.True(strategy.IsRecording);

                // Only a 100-byte payload follows the header before closing, so the package stays
                // too small to be kept.
                strategy.Write(new byte[100]);
                strategy.ClosePackage();

                Assert.False(File.Exists(path));
                // One start event carrying the file's path, then one stop event that reports the
                // package failed its after-save validation.
                Assert.Equal(2, events.Count);
                Assert.True(events[0].IsStarted);
                Assert.Equal(path, events[0].RecordingParams.Path);
                Assert.False(events[1].IsStarted);
                Assert.False(events[1].RecordingParams.AfterSaveValidationPassed);
                Assert.False(strategy.IsRecording);
            }
        }

        [Fact]
        public void RtspPackage_WithPreRecordBuffer_BeginsWithTheHeaderPacket()
        {
            using (var strategy = new OpenRtspStrategy(MakeParams(true)) { IsWriteConstantly = true })
            {
                // Turns on a pre-record buffer of 1 << 16 = 65536 bytes.
                strategy.EnableBuffer(1 << 16);

                Assert.True(strategy.OpenPackage(4096));
                var path = strategy.Path;
                strategy.ClosePackage();

                Assert.True(File.Exists(path));
                // The kept file holds exactly the 4096-byte header: nothing before it, nothing
                // repeated.
                Assert.Equal(Header(4096), File.ReadAllBytes(path));
            }
        }

        /// <summary>
        /// Without the pre-record buffer a package begins with the header once, whether the header packet
        /// among the data opened it or the header the recorder hands on request (as when an event starts one).
        /// </summary>
        [Fact]
        public void RtspPackage_WithoutPreRecordBuffer_BeginsWithTheHeaderOnce()
        {
            // byPacket has a recorder, so its header packet reaches the output the way the
            // recorder's data does; byRequest has none and opens through the header callback.
            using (var byPacket = new OpenRtspStrategy(MakeParams(true), "rtsp://127.0.0.1/cam") { IsWriteConstantly = true })
            using (var byRequest = new OpenRtspStrategy(MakeParams(true)) { IsWriteConstantly = true })
            {
                Assert.True(byPacket.OpenPackage(4096));
                Assert.True(byRequest.OpenPackageByRequest(4096));
                // Paths are taken before closing, since the files are read afterwards.
                var paths = new[] { byPacket.Path, byRequest.Path };
                byPacket.ClosePackage();
                byRequest.ClosePackage();

                // Each file must hold the header once, not twice.
                Assert.Equal(Header(4096), File.ReadAllBytes(paths[0]));
                Assert.Equal(Header(4096), File.ReadAllBytes(paths[1]));
            }
        }

        /// <summary>
        /// Byte i is i mod 251, so byte 251 is 0 and byte 252 is 1; since the pattern repeats every
        /// 251 bytes, a header written twice, shifted or cut short does not compare equal.
        /// </summary>
        private static byte[] Header(int size)
        {
            var header = new byte[size];
            for (var i = 0; i < size; i++)
            {
                header[i] = (byte) (i % 251);
            }
            return header;
        }

        [Fact]
        public void ChannelHolder_ReportsTheLastStateTheChannelsRecordTaskGave()
        {
            var channel = Guid.NewGuid();
            // A fresh guid, so nothing has reported this channel yet.
            Assert.False(RecordingChannelHolder.Instance.IsRecording(channel));

            // The holder reflects the last status the cache was given: this one reports recording,
            // the next one, built from the channel alone, reports it stopped.
            SatelliteThreadStatusCache.Instance.Update(new StartRecordProgressData(true, false, channel, string.Empty, new List<MarshalRecordEventType>()));
            Assert.True(RecordingChannelHolder.Instance.IsRecording(channel));

            SatelliteThreadStatusCache.Instance.Update(new StartRecordProgressData(channel));
            Assert.False(RecordingChannelHolder.Instance.IsRecording(channel));
        }

        [Fact]
        public void RecordService_StopThatEndsTheChannelsRecording_ForgetsItsTask()
        {
            // The dispatcher and the record task's handler are swapped here and restored in the
            // finally block, since both are process-wide.
            var savedDispatcher = TaskDispatcher.Instance;
            TaskDispatcher.Instance = new MainServerTaskDispatcher(null);
            ServerTaskHandlerHolder.Instance.RegisterHandlerType(NodeServerStartRecordTask.ID, typeof(RecordingEndsOnStopHandler));
            var channel = MakeParams(false).Channel;
            // The record task belongs to server "main" on the channel from MakeParams.
            var task = new NodeServerStartRecordTask("main", 1, channel, null, null, "cam:ch3", false);
            BpExecuteState run = null;
            try
            {
                // Registered and started as RecordService.StartInternal does.
                RecordingChannelHolder.Instance.AddOrUpdate(task);
                // RunAsync returns an execute state that the finally block waits on, so the task
                // has ended before the next test starts.
                run = task.RunAsync();
                // Waits for the handler's Execute to begin, so the stop below reaches a running
                // task.
                Assert.True(RecordingEndsOnStopHandler.Started.Wait(TimeSpan.FromSeconds(10)));

                using (var service = new RecordService(NullProxy<IArchiveSettingsImp>.Create(), NullProxy<IRecordFolderImp>.Create(),
                    NullProxy<ISystemPerimeter>.Create(), NullProxy<IArchiveCleanerManager>.Create(), NullProxy<IRecordingEventManager>.Create(),
                    NullProxy<IArchiveEventRepository>.Create(), NullProxy<IRecordFileRepository>.Create()))
                {
                    // The handler answers the stop message as handled and releases its Execute, so
                    // the task ends.
                    service.StopSync(channel, MarshalRecordEventType.ManualRecord);

                    // The next start on the channel must create a new task, not message the ended one.
                    Assert.Null(RecordingChannelHolder.Instance.GetTaskIdByChannel(channel.Guid));
                }
            }
            finally
            {
                // Cleanup runs even if an assertion failed: the task leaves the holder, the
                // handler is released in case no stop came, the run is awaited, and the real
                // handler and dispatcher come back.
                RecordingChannelHolder.Instance.Remove(task.Id);
                RecordingEndsOnStopHandler.Stopped.Set();
                if (run != null)
                {
                    run.WaitFor(TimeSpan.FromSeconds(10));
                }
                ServerTaskHandlerHolder.Instance.RegisterHandlerType(NodeServerStartRecordTask.ID, typeof(NodeServerStartRecordTaskServerHandler));
                TaskDispatcher.Instance = savedDispatcher;
            }
        }

        [Fact]
        public void QueueItemsOfDifferentKeys_CompareOppositeWays()
        {
            // Two items with different random channel and file guids, so neither key is equal.
            var a = new RecordingEvent(new MarshalRecordFile(null) { ChannelGuid = Guid.NewGuid(), Guid = Guid.NewGuid() }, RecordingEventState.AddOrUpdate);
            var b = new RecordingEvent(new MarshalRecordFile(null) { ChannelGuid = Guid.NewGuid(), Guid = Guid.NewGuid() }, RecordingEventState.AddOrUpdate);

            // Antisymmetry: if a sorts before b, then b must sort after a.
            Assert.Equal(-Math.Sign(a.CompareTo(b)), Math.Sign(b.CompareTo(a)));
        }

        [Fact]
        public void QueueItem_ComparedWithItself_IsEqual()
        {
            var a = new RecordingEvent(new MarshalRecordFile(null) { ChannelGuid = Guid.NewGuid(), Guid = Guid.NewGuid() }, RecordingEventState.AddOrUpdate);

            // Reflexivity: an item compares equal to itself.
            Assert.Equal(0, a.CompareTo(a));
        }

        /// <summary>
        /// A control pass over a scheduled channel whose node is gone: the record file the dead node left
        /// open is closed, and the row of the file the restarted recording opens is left as it is.
        /// </summary>
        [Fact]
        public void RecordService_ControlPassOverADeadNode_ClosesOnlyTheFilesTheDeadNodeLeftOpen()
        {
            // The dispatcher and the current server are saved and restored in finally.
            var savedDispatcher = TaskDispatcher.Instance;
            var savedServer = ServerNodeParameters.Instance.CurrentServer;
            TaskDispatcher.Instance = new MainServerTaskDispatcher(null);
            ServerTaskHandlerHolder.Instance.RegisterHandlerType(NodeServerStartRecordTask.ID, typeof(RecordingOpensAFileHandler));
            // The parameters are loaded from the config file, then the server id is set to "main",
            // which differs from the dead task's "gone".
            ServerNodeParameters.Instance.InitializeFromConfigFile(false);
            ServerNodeParameters.Instance.LoadConfiguration(new MarshalConfigServer { ServerId = "main" });
            var channel = MakeParams(false).Channel;
            // A scheduled channel, which the control pass is expected to restart.
            channel.RecordSettings.RecordMode = RecordMode.Schedule;
            var left = new MarshalRecordFile(null) { ChannelGuid = channel.Guid, Guid = Guid.NewGuid(), FilePath = Path.Combine(_folder, "left.mkv") };
            var live = new MarshalRecordFile(null) { ChannelGuid = channel.Guid, Guid = Guid.NewGuid(), FilePath = Path.Combine(_folder, "live.mkv") };
            var closed = new List<MarshalRecordFile>();
            // GetEntitiesWithNullStopRecord returns only the dead node's row until the restarted
            // handler has started (waiting up to 3 s), and both rows after; each Delete or SetStop
            // records the file it was given; all other calls return null.
            var files = NullProxy<IRecordFileRepository>.Create(call =>
            {
                if (call.MethodName == "GetEntitiesWithNullStopRecord")
                {
                    // The channel's open rows, with the restarted recording's own once it has opened its file.
                    return RecordingOpensAFileHandler.Started.Wait(TimeSpan.FromSeconds(3)) ? new[] { left, live } : new[] { left };
                }
                if (call.MethodName == "Delete" || call.MethodName == "SetStop")
                {
                    closed.Add((MarshalRecordFile) call.Args[0]);
                }
                return null;
            });
            // A record task left registered for a node "gone", with IsWaitRunDynamicNode off.
            var dead = new NodeServerStartRecordTask("gone", 1, channel, null, null, "cam:ch3", false) { IsWaitRunDynamicNode = false };
            try
            {
                RecordingChannelHolder.Instance.AddOrUpdate(dead);
                using (var service = new RecordService(NullProxy<IArchiveSettingsImp>.Create(), NullProxy<IRecordFolderImp>.Create(),
                    NullProxy<ISystemPerimeter>.Create(call => channel), NullProxy<IArchiveCleanerManager>.Create(), NullProxy<IRecordingEventManager>.Create(),
                    NullProxy<IArchiveEventRepository>.Create(), files))
                {
                    // ControlRecording is non-public; one pass is invoked by reflection.
                    typeof(RecordService).GetMethod("ControlRecording", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);

                    Assert.True(RecordingOpensAFileHandler.Started.Wait(TimeSpan.FromSeconds(10)), "the channel is not restarted");
                    // Only the dead node's row is closed, though the live one appears in the later
                    // listing.
                    Assert.Equal(new[] { left }, closed);
                }
            }
            finally
            {
                RecordingChannelHolder.Instance.Remove(dead.Id);
                // The control pass may have registered a restarted task for the channel; it is
                // removed too so the holder is left empty.
                var restarted = RecordingChannelHolder.Instance.GetTaskIdByChannel(channel.Guid);
                if (restarted != null)
                {
                    RecordingChannelHolder.Instance.Remove(restarted.Value);
                }
                // Releases the restarted handler's Execute, which would otherwise wait up to 30 s.
                RecordingOpensAFileHandler.Released.Set();
                ServerTaskHandlerHolder.Instance.RegisterHandlerType(NodeServerStartRecordTask.ID, typeof(NodeServerStartRecordTaskServerHandler));
                ServerNodeParameters.Instance.LoadConfiguration(savedServer);
                TaskDispatcher.Instance = savedDispatcher;
            }
        }

        [Fact]
        public void RecordTask_WhoseThreadCannotBeMade_ReportsTheChannelInError()
        {
            var channel = MakeParams(false).Channel;
            // With the pre-record settings cleared, Execute is expected not to throw but to leave
            // an error status for the channel in the cache.
            channel.PreRecordSettings = null;
            var task = new NodeServerStartRecordTask("main", 1, channel, null, null, "cam:ch3", false);

            new NodeServerStartRecordTaskServerHandler().Execute(task);

            Assert.True(SatelliteThreadStatusCache.Instance.GetThreadRecording(channel.Guid).IsError);
        }

        /// <summary>
        /// Records until a stop leaves nothing to record, as the channel's record task does: such a
        /// stop is reported handled and the task ends.
        /// </summary>
        private class RecordingEndsOnStopHandler : ServerTaskHandlerBase<NodeServerStartRecordTask>
        {
            /// <summary>
            /// Static so the test can wait on and release the handler instance the dispatcher runs.
            /// </summary>
            public static readonly ManualResetEventSlim Started = new ManualResetEventSlim(false);
            public static readonly ManualResetEventSlim Stopped = new ManualResetEventSlim(false);

            public override void Execute(NodeServerStartRecordTask task)
            {
                Started.Set();
                // The 30 s cap keeps a missed stop from hanging the test run.
                Stopped.Wait(TimeSpan.FromSeconds(30));
            }

            public override bool HandleMessage(NodeServerStartRecordTask task, BpMsg msg)
            {
                // Any other message is reported unhandled.
                if (!(msg is StopEventByTypeMsg))
                {
                    return false;
                }
                Stopped.Set();
                return true;
            }
        }

        /// <summary>
        /// Records as the channel's record task does once it has opened its first file, until released.
        /// </summary>
        private class RecordingOpensAFileHandler : ServerTaskHandlerBase<NodeServerStartRecordTask>
        {
            public static readonly ManualResetEventSlim Started = new ManualResetEventSlim(false);
            public static readonly ManualResetEventSlim Released = new ManualResetEventSlim(false);

            public override void Execute(NodeServerStartRecordTask task)
            {
                Started.Set();
                // Held until the test releases it, with a 30 s cap.
                Released.Wait(TimeSpan.FromSeconds(30));
            }
        }

        private RecordingPackageStrategyParams MakeParams(bool rtspEnabled)
        {
            // A device with a fresh guid; its RTSP flag comes from the argument, which is what the
            // strategy choice and package tests vary.
            var device = new MarshalDevice(null) { Guid = Guid.NewGuid(), Name = "cam", RtspEnabled = rtspEnabled, Vendor = MarshalVendor.Dahua };
            var channel = new MarshalChannel
            {
                Guid = Guid.NewGuid(),
                Name = "ch3",
                ChannelNumber = 3,
                CoupledDevice = device,
                RecordSettings = new MarshalChannelRecordSettings { RecordingPacketSize = 1 << 20 },
                PreRecordSettings = new MarshalChannelPreRecordSettings()
            };
            // The record folder points at _folder, which is why package paths start under it.
            return new RecordingPackageStrategyParams(new MarshalRecordFolder { Path = _folder }, channel, null,
                NullProxy<IArchiveCleanerManager>.Create(), NullProxy<IRecordingEventManager>.Create(),
                false, true, new CancellationTokenSource(), 0, true, true);
        }

        private class OpenRtspStrategy : RecordingPackageRtsp
        {
            public OpenRtspStrategy(RecordingPackageStrategyParams strategyParams) : base(strategyParams)
            {
            }

            /// <summary>
            /// With a recorder (not started), a packet handed to RealDataCallBack goes on to the output
            /// as the recorder's data does.
            /// </summary>
            public OpenRtspStrategy(RecordingPackageStrategyParams strategyParams, string rtsp) : base(strategyParams)
            {
                // Sets the private _recorder to an RtspRecorder with a no-op message callback that
                // is never started.
                typeof(RecordingPackageRtsp).GetField("_recorder", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(this, new RtspRecorder(rtsp, (message, args) => { }));
            }

            /// <summary>
            /// Opens a package as the recorder does: a new package is asked for, and the header
            /// packet the recorder sends next rolls the output over to it.
            /// </summary>
            public bool OpenPackage(int headerSize = 16)
            {
                // Asks for a new package on the channel; the header packet fed next rolls the
                // output over to it.
                ContinueWriteNewPackage(_channel);
                // Feeds the generated header as a packet of headerSize bytes with the flag set to
                // true; IsRecording then tells whether a package opened.
                typeof(RecordingPackageRtsp).GetMethod("RealDataCallBack", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(this, new object[] { Header(headerSize), headerSize, true });
                return IsRecording;
            }

            /// <summary>
            /// Opens a package as the header the recorder hands on request does.
            /// </summary>
            public bool OpenPackageByRequest(int headerSize)
            {
                // Hands the header as the recorder's on-request callback does, with its length.
                typeof(RecordingPackageRtsp).GetMethod("ReceiveHeaderCallback", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(this, new object[] { Header(headerSize), headerSize });
                return IsRecording;
            }

            public void Write(byte[] bytes)
            {
                WriteToOutputStream(bytes);
            }

            public void ClosePackage()
            {
                // Closes the current package, which raises the stop event and drops a package too
                // small to keep.
                StopNewPackage();
            }
        }

        /// <summary>
        /// Stands in for a manager the strategy only hands calls to: every call does nothing and
        /// returns the type's default, or what the given answer gives for it.
        /// </summary>
        private class NullProxy<T> : RealProxy where T : class
        {
            private readonly Func<IMethodCallMessage, object> _answer;

            /// <summary>
            /// Passing typeof(T) makes the transparent proxy implement T, so the cast in Create
            /// succeeds.
            /// </summary>
            private NullProxy(Func<IMethodCallMessage, object> answer) : base(typeof(T))
            {
                _answer = answer;
            }

            public static T Create(Func<IMethodCallMessage, object> answer = null)
            {
                return (T) new NullProxy<T>(answer).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage) msg;
                var returnType = ((MethodInfo) call.MethodBase).ReturnType;
                // With an answer, its value is returned for every call; without one, value-type
                // returns get their default (false for bool, 0 for int) through Activator, while
                // void and reference types get null.
                var value = _answer != null ? _answer(call)
                    : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                // No out arguments are returned; the call's own context and message are passed
                // back with the value.
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
