/*
 * Tests for FixedQueueTaskPool and TaskInQueueMetadata. Each test wraps a small QueuedTask, with
 * an action as its work, in queue metadata and hands it to a pool with a fixed worker count. The
 * tests watch the finish and error callbacks and the task states to check the run order, one task
 * at a time per worker, error handling, aborting, clearing a client's queue and restarting after
 * Stop. The last test instead runs a task through MainServerTaskDispatcher.RunTask and checks the
 * thread's current task afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Queue;
using Xunit;

namespace GARVOLIX.Tests.TaskServerCore
{
    public class TaskQueueTests
    {
        /// <summary>
        /// A bare queued business task whose CreateDate the test sets, so the pool's ordering can
        /// be driven by hand; the copy constructor lets Clone return the same type.
        /// </summary>
        private class QueuedTask : QueueClientServerBizTask
        {
            public QueuedTask(DateTime created) : base("QueuedTask", "server", "client")
            {
                CreateDate = created;
            }

            private QueuedTask(QueuedTask origin, BpCloneContext context) : base(origin, context)
            {
            }

            public override BizTask Clone(BpCloneContext cloneContext)
            {
                return new QueuedTask(this, cloneContext);
            }
        }

        /// <summary>
        /// Has no members of its own; the last test registers it under the name "QueuedTask" so the
        /// dispatcher finds a handler for that task.
        /// </summary>
        private class QueuedTaskHandler : ServerTaskHandlerBase<QueuedTask>
        {
        }

        /// <summary>
        /// Every task made here gets the same server and client names from the QueuedTask
        /// constructor, so all of them belong to one client's queue.
        /// </summary>
        private static TaskInQueueMetadata Queued(DateTime created, Action<CancellationToken> action)
        {
            var task = new QueuedTask(created);
            return new TaskInQueueMetadata(new ServerTaskMetadata(task, false, null), action, DateTime.Now);
        }

        [Fact]
        public void RunsOldestTaskFirstOneAtATime()
        {
            var order = new List<int>();
            int running = 0, maxRunning = 0;
            // A set, so the second callback for a task adds nothing; done is set only once three
            // different tasks have been reported.
            var finished = new HashSet<TaskInQueueMetadata>();
            var done = new ManualResetEventSlim();
            var now = DateTime.Now;
            Action<CancellationToken> Work(int n) => token =>
            {
                // The count goes up before the work and down after it; a second worker running at
                // the same moment would push maxRunning to 2.
                int r = Interlocked.Increment(ref running);
                lock (order) { order.Add(n); maxRunning = Math.Max(maxRunning, r); }
                // Keeps each task running long enough that any overlap between workers would show
                // up.
                Thread.Sleep(50);
                Interlocked.Decrement(ref running);
            };

            // The finish callback runs once when a task ends and again when it leaves the queue.
            using (var pool = new FixedQueueTaskPool(1, (tm, complete) => { lock (finished) { finished.Add(tm); if (finished.Count == 3) done.Set(); } }))
            {
                // Added newest first, before the pool starts: the order comes from CreateDate only.
                pool.AddTask(Queued(now.AddSeconds(3), Work(3)));
                pool.AddTask(Queued(now.AddSeconds(1), Work(1)));
                pool.AddTask(Queued(now.AddSeconds(2), Work(2)));
                pool.Start();

                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
            }

            Assert.Equal(new[] { 1, 2, 3 }, order);
            Assert.Equal(1, maxRunning);
        }

        [Fact]
        public void FailedTaskGoesToErrorCallbackAndQueueMovesOn()
        {
            var errors = new List<Exception>();
            var finished = new ManualResetEventSlim();
            var now = DateTime.Now;
            // The exception should reach the error callback, not the caller, and the worker should
            // still go on to the next task.
            var failing = Queued(now, token => throw new InvalidOperationException("boom"));
            var next = Queued(now.AddSeconds(1), token => { });

            // The failing task also reports through this callback, so only next's report ends the
            // wait.
            using (var pool = new FixedQueueTaskPool(1, (tm, complete) => { if (tm == next) finished.Set(); },
                                                     (tm, ex) => { lock (errors) errors.Add(ex); }))
            {
                pool.AddTask(failing);
                pool.AddTask(next);
                pool.Start();

                Assert.True(finished.Wait(TimeSpan.FromSeconds(20)));
            }

            Assert.IsType<InvalidOperationException>(Assert.Single(errors));
            Assert.Equal(TaskState.ExecutedWithError, failing.State);
            Assert.Equal(TaskState.Executed, next.State);
        }

        [Fact]
        public void AbortedWaitingTaskNeverRuns()
        {
            bool ran = false;
            var aborted = new List<bool>();
            var task = Queued(DateTime.Now, token => ran = true);

            using (var pool = new FixedQueueTaskPool(1, (tm, complete) => aborted.Add(complete)))
            {
                pool.AddTask(task);
                // The abort happens before Start, while the task is still waiting, so no worker
                // can have taken it yet.
                Assert.True(pool.AbortTask(task.Sm.Task.Id));
                pool.Start();
                // Gives a worker time to run the task if the abort had left it in the queue.
                Thread.Sleep(1000);
            }

            Assert.False(ran);
            // Exactly one finish report, with complete false, for a task that never ran.
            Assert.Equal(new[] { false }, aborted);
        }

        [Fact]
        public void ATaskStoppedWhileItRunsStaysAborted()
        {
            var running = new ManualResetEventSlim();
            // The action blocks on the token's wait handle, so Stop (which cancels the token) ends
            // it long before the 10 seconds.
            var task = Queued(DateTime.Now, token => { running.Set(); token.WaitHandle.WaitOne(TimeSpan.FromSeconds(10)); });
            // Runs the metadata's Start directly on a thread of its own, with no pool involved.
            var worker = new Thread(task.Start);
            worker.Start();
            Assert.True(running.Wait(TimeSpan.FromSeconds(10)));

            task.Stop();

            Assert.True(worker.Join(TimeSpan.FromSeconds(10)));
            Assert.Equal(TaskState.Aborted, task.State);
        }

        /// <summary>Clearing a client's queue takes only its waiting tasks; the one a worker runs is left to the worker.</summary>
        [Fact]
        public void ClearingAClientsQueueLeavesItsRunningTask()
        {
            var running = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var finished = new List<TaskInQueueMetadata>();
            var now = DateTime.Now;
            var first = Queued(now, token => { running.Set(); release.Wait(TimeSpan.FromSeconds(10)); });
            var waiting = Queued(now.AddSeconds(1), token => { });

            using (var pool = new FixedQueueTaskPool(1, (tm, complete) => { lock (finished) finished.Add(tm); }))
            {
                pool.AddTask(first);
                pool.AddTask(waiting);
                pool.Start();
                Assert.True(running.Wait(TimeSpan.FromSeconds(20)));

                // Both tasks share one client, so the clear could match both; only the waiting one
                // comes back.
                var cleared = pool.ClearQueue(first.Task.BpClientWaitData).ToList();

                Assert.Same(waiting, Assert.Single(cleared));
                Assert.True(waiting.Task.Result.IsFailed);
                lock (finished) Assert.Equal(new[] { waiting }, finished);
                Assert.Equal(TaskState.Started, first.State);
                Assert.False(first.Task.Result.IsFailed);
                // Releases the running task so the pool can be disposed without waiting for the
                // 10-second timeout.
                release.Set();
            }
        }

        private static List<Thread> Workers(FixedQueueTaskPool pool)
        {
            // Reflection on the pool's private _threads dictionary; its keys are the workers, and
            // GetThread yields the threads to join.
            var threads = (IDictionary) typeof(FixedQueueTaskPool).GetField("_threads", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pool);
            return threads.Keys.Cast<ThreadedTask<CancellationToken, bool>>().Select(t => t.GetThread()).ToList();
        }

        /// <summary>Stop lets an idle worker go, and so does disposing a pool that never started.</summary>
        [Fact]
        public void StoppingOrDisposingThePoolEndsItsIdleWorkers()
        {
            var finishes = new CountdownEvent(2);
            var stopped = new FixedQueueTaskPool(1, (tm, complete) => finishes.Signal());
            var neverStarted = new FixedQueueTaskPool(1);
            // The threads are taken before Stop and Dispose so they can still be joined
            // afterwards.
            var workers = Workers(stopped).Concat(Workers(neverStarted)).ToList();

            // One task run to its end (both finish callbacks) leaves the worker idle.
            stopped.AddTask(Queued(DateTime.Now, token => { }));
            stopped.Start();
            Assert.True(finishes.Wait(TimeSpan.FromSeconds(20)));
            stopped.Stop();
            neverStarted.Dispose();

            Assert.All(workers, w => Assert.True(w.Join(TimeSpan.FromSeconds(5))));
            stopped.Dispose();
        }

        /// <summary>A pool started again after Stop has all its workers back: two queued tasks that wait for each other both run.</summary>
        [Fact]
        public void APoolStartedAgainAfterStopRunsTasksOnAllItsWorkers()
        {
            // Each task blocks until the other arrives; with only one worker, SignalAndWait times
            // out after 10 seconds and returns false, so met stays below 2.
            var barrier = new Barrier(2);
            var ended = new CountdownEvent(2);
            int met = 0;
            var now = DateTime.Now;
            Action<CancellationToken> meet = token =>
            {
                if (barrier.SignalAndWait(TimeSpan.FromSeconds(10))) Interlocked.Increment(ref met);
                ended.Signal();
            };

            using (var pool = new FixedQueueTaskPool(2))
            {
                // Start then Stop before any task is queued, so the tasks can run only after the
                // second Start.
                pool.Start();
                pool.Stop();
                pool.AddTask(Queued(now, meet));
                pool.AddTask(Queued(now.AddSeconds(1), meet));
                pool.Start();

                Assert.True(ended.Wait(TimeSpan.FromSeconds(30)));
            }

            Assert.Equal(2, met);
        }

        /// <summary>A run that only puts the task in the queue gives the calling thread back the current task it had.</summary>
        [Fact]
        public void QueuingATaskLeavesTheCallersCurrentTaskAsItWas()
        {
            // TaskDispatcher.Instance is a shared static, so the test keeps it here and puts it
            // back in finally.
            var saved = TaskDispatcher.Instance;
            var dispatcher = new MainServerTaskDispatcher(null);
            TaskDispatcher.Instance = dispatcher;
            ServerTaskHandlerHolder.Instance.RegisterHandlerType("QueuedTask", typeof(QueuedTaskHandler));
            try
            {
                var before = ServerTaskDispatcher.GetCurrentTask();

                // WaitInQueue shows that RunTask only queued the task and returned without running
                // it.
                var task = dispatcher.RunTask(new QueuedTask(DateTime.Now));

                Assert.Equal(BpStatus.WaitInQueue, task.Status);
                Assert.Same(before, ServerTaskDispatcher.GetCurrentTask());
            }
            finally
            {
                TaskDispatcher.Instance = saved;
            }
        }
    }
}
