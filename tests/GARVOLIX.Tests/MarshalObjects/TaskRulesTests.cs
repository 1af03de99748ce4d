/*
 * Tests for task progress arithmetic, task handler registration, task reset and status cloning,
 * the caption of an export task, and password checks. Each test builds its own SynchronizationTask
 * or validator. The handler test is the only one that touches a shared singleton.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Export;
using GARVOLIX.MarshalObjects.Tasks.Synchronization;
using GARVOLIX.MarshalObjects.Validator.Security;
using Xunit;

namespace GARVOLIX.Tests.MarshalObjects
{
    public class TaskRulesTests
    {
        /// <summary>
        /// Worked cases: 25 of 200 with no set percent gives 25 / 200 × 100 = 12.5. A total of 0
        /// gives 0 instead of dividing by zero. A set percent of 40 wins over the counts.
        /// </summary>
        [Theory]
        [InlineData(25, 200, 0, 12.5)]
        [InlineData(25, 0, 0, 0)]
        [InlineData(25, 200, 40, 40)]
        public void ProgressPercentageComesFromCountsUnlessSetExplicitly(int processed, int total, int percent, double expected)
        {
            var task = new SynchronizationTask("server-1", new System.Collections.Generic.List<string>());
            var progress = task.Progress;
            progress.SetProgress("stage", TaskStageType.ProgressEnabled, processed, total, percent, TimeSpan.FromSeconds(10));

            // The expected value is a double because C# attributes cannot hold decimal arguments,
            // so it is cast here for the comparison.
            Assert.Equal((decimal)expected, progress.GetProgressPercentage());
        }

        [Fact]
        public void RemainingTimeIsExtrapolatedFromElapsedTime()
        {
            var progress = new SynchronizationTask("server-1", new System.Collections.Generic.List<string>()).Progress;
            // Ten seconds for 25 of 100 items leaves 75 items at the same rate: 10 × 75 / 25 = 30
            // seconds.
            progress.SetForProgressEnabled("stage", 100, 25, TimeSpan.FromSeconds(10));

            Assert.Equal(TimeSpan.FromSeconds(30), progress.GetExecutionTimeLeft());
        }

        [Fact]
        public void HandlerHolderRefusesTypesThatAreNotHandlersAndCreatesRegisteredOnes()
        {
            // A Guid in the id keeps it from clashing with other registrations in the shared
            // TaskHandlerHolder.
            var typeId = "test-" + Guid.NewGuid();

            // A type that is not a handler throws and leaves nothing registered, so GetHandler
            // returns null for that id.
            Assert.Throws<InvalidOperationException>(() => TaskHandlerHolder.Instance.RegisterHandlerType(typeId, typeof(string)));
            Assert.Null(TaskHandlerHolder.Instance.GetHandler(typeId));

            // After a valid registration, GetHandler returns an instance of exactly the registered
            // type.
            TaskHandlerHolder.Instance.RegisterHandlerType(typeId, typeof(TaskHandlerBase<SynchronizationTask>));
            Assert.IsType<TaskHandlerBase<SynchronizationTask>>(TaskHandlerHolder.Instance.GetHandler(typeId));
        }

        [Fact]
        public void ResetStateReturnsTaskToCreatedWithFreshResult()
        {
            var task = new SynchronizationTask("server-1", new System.Collections.Generic.List<string>());
            task.Status = BpStatus.Completed;
            task.CompleteExecution = true;
            // The task is put in a finished, failed state. ResetState must return the status to
            // Created, clear CompleteExecution and give it a result that is not failed.
            task.Result.SetFailed(new Exception());

            task.ResetState();

            Assert.Equal(BpStatus.Created, task.Status);
            Assert.False(task.CompleteExecution);
            Assert.False(task.Result.IsFailed);
        }

        [Fact]
        public void StatusCopyOfAClientServerTaskKeepsItsServer()
        {
            var task = new SynchronizationTask("server-1", new System.Collections.Generic.List<string>());

            // A clone made in the Status context still carries the ServerId of the client-server
            // task.
            var copy = (IClientServerBizTask)task.Clone(BpCloneContext.Status);

            Assert.Equal("server-1", copy.ServerId);
        }

        [Fact]
        public void ExportOfARecordingStillRunningGetsItsCaption()
        {
            // Only StartTime is set, as for a recording still running. The export task must still
            // produce a description for it.
            var running = new MarshalArchiveEvent(null) { StartTime = DateTime.Now };
            var pack = new MarshalLocalPackInfo { ArchiveEvents = new System.Collections.Generic.List<MarshalArchiveEvent> { running } };

            var task = new ExportServerTask("server-1", "client-1", "export", "Camera 1", DateTime.Now, pack);

            Assert.NotNull(task.GetTaskDescription());
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("", false)]
        [InlineData("   ", false)]
        [InlineData("secret", true)]
        public void PasswordMustNotBeEmptyOrWhiteSpace(string password, bool accepted)
        {
            // Null, empty and all-space passwords each fail with exactly one non-empty error.
            var result = new PasswordValidator().Validate(password);

            Assert.Equal(accepted, result.Succeeded);
            if (!accepted)
            {
                Assert.NotEmpty(Assert.Single(result.Errors));
            }
        }

        [Theory]
        [InlineData("", true)]
        [InlineData("  ", false)]
        [InlineData(" a ", true)]
        public void PasswordOfOnlySpacesIsForbidden(string password, bool accepted)
        {
            // ValidateOnWhiteSpace accepts the empty string and refuses only all-space input, so
            // empty passwords are left to Validate. Spaces around a letter pass.
            Assert.Equal(accepted, new PasswordValidator().ValidateOnWhiteSpace(password).Succeeded);
        }
    }
}
