/*
 * Tests for the client's task side: the registrations the client starter makes, the stage order
 * ClientTaskDispatcher runs a local handler through on success and on failure, wire and status
 * copies of device tasks, messaging and cancellation through ClientTaskMetadata, the tracked
 * status cache across polls, and an export copy from a short server stream. StepTask and
 * StepHandler record each handler stage in a shared static list, so tests that use them register
 * the handler type and clear the list first. ShortDataStreaming is hosted over streamed WCF to
 * feed the export test a stream shorter than the size it reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Tasks;
using GARVOLIX.TaskClient.Core.Tasks.Messages;
using GARVOLIX.TaskClient.Handlers.Device;
using GARVOLIX.TaskClient.Handlers.Export;
using GARVOLIX.TaskClient.Handlers.Messages;
using GARVOLIX.TaskClient.Tasks.Device;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Interface.DataStreaming;
using Xunit;

namespace GARVOLIX.Tests.TaskClient
{
    /// <summary>The server's data streaming: every stream ends after 4 of the 10 bytes it reports.</summary>
    public class ShortDataStreaming : IDataStreaming
    {
        /// <summary>
        /// The input is ignored: the description reports DataSize 10, but the MemoryStream holds
        /// only 4 zero bytes, so a reader that counts up to the reported size runs out 6 bytes
        /// early.
        /// </summary>
        public DataStreamResult Get(DataStreamParams input)
        {
            return new DataStreamResult { Description = new DataStreamDescription { DataSize = 10, FileName = "export.avi" }, Data = new MemoryStream(new byte[4]) };
        }
    }

    public class ClientTaskDispatchTests
    {
        /// <summary>
        /// A local task whose only payload is whether its handler's Execute throws.
        /// </summary>
        private class StepTask : BizTask
        {
            public const string ID = "Tests.TaskClient.StepTask";
            /// <summary>
            /// Read by StepHandler.Execute to choose between the success path and the failure path.
            /// </summary>
            public readonly bool FailInExecute;

            public StepTask(bool failInExecute) : base(ID)
            {
                FailInExecute = failInExecute;
            }
        }

        /// <summary>
        /// Appends one word per stage to Steps, so a test can compare the whole list to check which
        /// stages ran and in what order.
        /// </summary>
        private class StepHandler : TaskHandlerBase<StepTask>
        {
            /// <summary>
            /// Static because the handler is registered by type, not as an instance, so the test
            /// can only reach the recorded stages through this list; it is shared by every test
            /// using StepHandler, hence the Clear before each run.
            /// </summary>
            public static readonly List<string> Steps = new List<string>();

            public override void BeforeExecute(StepTask task) { Steps.Add("before"); }

            public override void Execute(StepTask task)
            {
                Steps.Add("execute");
                // With true, this throw is what the failure test expects to send the task to
                // OnError instead of AfterExecute.
                if (task.FailInExecute)
                    throw new InvalidOperationException("execute failed");
            }

            public override void AfterExecute(StepTask task) { Steps.Add("after"); }
            public override void OnError(StepTask task) { Steps.Add("error"); }
            public override void OnFinish(StepTask task) { Steps.Add("finish"); }
        }

        /// <summary>
        /// Bound to a server id, and no handler is registered for its task id here.
        /// </summary>
        private class RemoteTask : ClientServerBizTask
        {
            public RemoteTask(string serverId) : base("Tests.TaskClient.RemoteTask", serverId) { }
        }

        /// <summary>Exposes the registrations the client starter makes on start.</summary>
        private class RegisteringStarter : GARVOLIX.TaskClient.Starter
        {
            /// <summary>
            /// Calls the starter's three registration steps directly, so their tables can be
            /// checked without starting the client.
            /// </summary>
            public void Register()
            {
                RegisterTaskHandlers();
                RegisterEventTypes();
                RegisterMessageHandlers();
            }
        }

        [Fact]
        public void ClientStarterRegistersItsHandlersEventsAndPollMessages()
        {
            new RegisteringStarter().Register();

            // Task handlers are looked up by task id, message handlers by message id and event
            // types by name; all live in process-wide Instance holders.
            Assert.Equal(typeof(DeviceSearchClientTaskHandler), TaskHandlerHolder.Instance.GetHandlerType("DeviceFindClientTask"));
            Assert.Equal(typeof(ClientExportServerTaskHandler), TaskHandlerHolder.Instance.GetHandlerType("ClientExportServerTask.Export"));
            Assert.IsType<TrackTasksMessageHandler>(MessageDispatcher.Instance.Handlers.GetHandler(TrackTasksMessage.ID));
            Assert.IsType<GetEventsMessageHandler>(MessageDispatcher.Instance.Handlers.GetHandler(GetEventsMessage.ID));
            Assert.IsType<GetRecordingMessageHandler>(MessageDispatcher.Instance.Handlers.GetHandler("GetRecordingMessage"));
            Assert.IsType<PerimeterDeviceFoundStop>(EventTypeHolder.Instance.GetEventInstance("PerimeterDeviceFoundStop"));
        }

        [Fact]
        public void LocalTaskRunsEveryStageOfItsHandlerInOrder()
        {
            // Re-registered in each test that runs StepTask, so the test does not depend on which
            // of them runs first.
            TaskHandlerHolder.Instance.RegisterHandlerType(StepTask.ID, typeof(StepHandler));
            StepHandler.Steps.Clear();

            // The assertions read Steps and Status right after RunTask returns, so it must return
            // only after the handler's stages have run.
            var task = new ClientTaskDispatcher().RunTask(new StepTask(false));

            // Success: before, execute, after, finish, with no error stage.
            Assert.Equal(new[] { "before", "execute", "after", "finish" }, StepHandler.Steps);
            Assert.Equal(BpStatus.Completed, task.Status);
            Assert.Equal(BpStage.Complete, task.Stage);
            Assert.False(task.Result.IsFailedOrInterrupted);
        }

        [Fact]
        public void FailedExecuteSkipsAfterStageAndReportsTheError()
        {
            TaskHandlerHolder.Instance.RegisterHandlerType(StepTask.ID, typeof(StepHandler));
            StepHandler.Steps.Clear();

            var task = new ClientTaskDispatcher().RunTask(new StepTask(true));

            // A throw in Execute skips the after stage and runs error, while finish still runs;
            // the status is still Completed and the failure is carried by Result.
            Assert.Equal(new[] { "before", "execute", "error", "finish" }, StepHandler.Steps);
            Assert.True(task.Result.IsFailed);
            Assert.Equal(BpStatus.Completed, task.Status);
        }

        [Fact]
        public void ManualAddTaskKeepsItsRtspChoiceOverTheWire()
        {
            // The task is built with ports "80" and RTSP turned on; the byte round trip below must
            // keep both.
            var task = new DeviceAddManualClientTask("srv-1", "10.0.0.1", "80", false, true, null, null, Guid.Empty, false);

            // Serializing to bytes and back is how a task crosses the wire; the cast also checks
            // that the concrete type survives.
            var copy = (DeviceAddManualClientTask)TaskSerializer.GetTaskFromByteArray(TaskSerializer.GetByteArrayFromTask(task));

            Assert.True(copy.UseRtsp);
            Assert.Equal("80", copy.Ports);
        }

        [Fact]
        public void StatusCopyOfADeviceSearchKeepsItsServerAndProtocols()
        {
            // A status clone must still carry the server id and the protocol choice the task was
            // built with.
            var copy = (DeviceFindClientTask)new DeviceFindClientTask("srv-1", true, false).Clone(BpCloneContext.Status);

            Assert.Equal("srv-1", copy.ServerId);
            Assert.True(copy.UseSdkProtocol);
        }

        [Fact]
        public void MessageToAServerTaskWithoutLocalHandlerIsReportedNotHandled()
        {
            // Registers srv-msg so the metadata can resolve RemoteTask's server id.
            ServerHolder.Instance.RegisterOrUpdate(new ServerMetadata("http://127.0.0.1:1/", "srv-msg"));
            var meta = new ClientTaskMetadata(new RemoteTask("srv-msg"), false, null);

            // A cancel message to a task with no local handler is expected to come back as
            // NotHandled rather than as an exception.
            Assert.Equal(SendTaskMsgResult.NotHandled, meta.SendMessage(BpCancelMsg.Msg));
        }

        [Fact]
        public void CancellingAChildLeavesItsSiblingRunning_AndCancellingTheParentStillCancelsIt()
        {
            TaskHandlerHolder.Instance.RegisterHandlerType(StepTask.ID, typeof(StepHandler));
            // Child and sibling both take parent as their third argument, which links their
            // cancellation to it.
            var parent = new ClientTaskMetadata(new StepTask(false), false, null);
            var child = new ClientTaskMetadata(new StepTask(false), false, parent);
            var sibling = new ClientTaskMetadata(new StepTask(false), false, parent);

            // Cancelling one child must not spread to its sibling through the shared parent.
            child.CancelTask();
            Assert.False(sibling.Cts.IsCancellationRequested);

            // Cancellation flows downward: cancelling the parent reaches the sibling's token.
            parent.CancelTask();
            Assert.True(sibling.Cts.IsCancellationRequested);
        }

        [Fact]
        public void TrackedStatusOutlivesThePollThatNoLongerReportsIt()
        {
            var cache = TrackedTaskStatusCache.Instance;
            var tracked = new StepTask(false) { TrackMode = BpTrackMode.Track };
            var untracked = new StepTask(false) { TrackMode = BpTrackMode.None };

            // One poll is StartCollectingTrackedTaskStatus, SetTasks per server, then UpdateCache;
            // as the Null check shows, GetTask sees the reported tasks only after UpdateCache.
            cache.StartCollectingTrackedTaskStatus();
            cache.SetTasks("srv-1", new BizTask[] { tracked, untracked });
            Assert.Null(cache.GetTask(tracked.Id));
            cache.UpdateCache();

            // A second poll that reports nothing for srv-1: the tracked task stays from the first
            // poll, and the untracked one was never kept.
            cache.StartCollectingTrackedTaskStatus();
            cache.SetTasks("srv-1", new BizTask[0]);
            cache.UpdateCache();

            Assert.Same(tracked, cache.GetTask(tracked.Id));
            Assert.Null(cache.GetTask(untracked.Id));
            // CleanUp is what removes a tracked task from the singleton cache, which also keeps
            // this test's entry from outliving it.
            cache.CleanUp(tracked.Id);
            Assert.Null(cache.GetTask(tracked.Id));
        }

        /// <summary>
        /// An exported file whose server stream ends before the size the server reported: its copy
        /// fails (so the export is not reported finished) and the truncated file is not kept.
        /// </summary>
        [Fact]
        public void ExportCopyOfAStreamEndingBeforeItsSizeFailsAndKeepsNoFile()
        {
            // A unique name, so the final File.Exists check can only see a file this test made.
            var target = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".avi");
            // CopyFileFromServer is non-public, so it is reached by reflection; Invoke wraps its
            // exception in TargetInvocationException, which ThrowsAny still accepts.
            var copy = typeof(ClientExportServerTaskHandler).GetMethod("CopyFileFromServer", BindingFlags.Instance | BindingFlags.NonPublic);

            // Hosts ShortDataStreaming as the DataStreaming service in streamed transfer mode and
            // hands the chosen port to the callback.
            TestWcfHost.WithServer(typeof(ShortDataStreaming), typeof(IDataStreaming), "DataStreaming", port =>
            {
                // Registered under the same server id the export task is given.
                ServerHolder.Instance.RegisterOrUpdate(new ServerMetadata("net.tcp://127.0.0.1:" + port + "/", "srv-export-short"));
                var task = new ClientExportServerTask("srv-export-short", null, Path.GetTempPath());
                Assert.ThrowsAny<Exception>(() => copy.Invoke(new ClientExportServerTaskHandler(), new object[] { task, null, "/archive/export.avi", target, CancellationToken.None }));
            }, TransferMode.Streamed);

            // Checked after the host has closed: the truncated copy must be gone, not left behind.
            Assert.False(File.Exists(target));
        }
    }
}
