#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Utils;

#endregion

namespace GARVOLIX.TaskServer.Core.Tasks.Queue
{
    /// <summary>
    /// Runs queued tasks on a fixed set of worker threads, each blocked on its own
    /// ManualResetEvent. One coordinating thread wakes them whenever work may be waiting.
    /// </summary>
    public class FixedQueueTaskPool : IDisposable
    {
        /// <summary>
        /// Keyed by TaskInQueueMetadata.Id. Entries stay here while running and are removed only
        /// after they finish, are aborted or are cleared.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, TaskInQueueMetadata> _queue =
            new ConcurrentDictionary<Guid, TaskInQueueMetadata>();

        /// <summary>
        /// Maps each worker to the event that wakes it. A worker that cannot find itself here exits
        /// its loop.
        /// </summary>
        private readonly ConcurrentDictionary<ThreadedTask<CancellationToken, bool>, ManualResetEvent>
            _threads = new ConcurrentDictionary<ThreadedTask<CancellationToken, bool>, ManualResetEvent>();

        private readonly int _maxCountThread;
        private readonly Action<TaskInQueueMetadata, bool> _executedAction;
        private readonly Action<TaskInQueueMetadata, Exception> _errorAction;

        #region Events Handle

        private readonly ManualResetEvent _mainResetEvent = new ManualResetEvent(false);

        #endregion

        private readonly ThreadedTask<CancellationToken, bool> _mainThread;
        private CancellationTokenSource _mainThreadTokenSource;

        private bool _isDisposed;
        private bool _isStarted;

        /// <summary>
        /// Workers are created and started here, before Start, so they already exist and sit
        /// waiting on their events.
        /// </summary>
        public FixedQueueTaskPool(int maxCountThread, Action<TaskInQueueMetadata, bool> executedAction = null
            , Action<TaskInQueueMetadata, Exception> errorAction = null)
        {
            // Zero or a negative count would leave no worker to run anything.
            if (!(maxCountThread > 0))
                throw new ArgumentException("maxCountThread must greater 0");

            _maxCountThread = maxCountThread;

            _executedAction = executedAction;
            _errorAction = errorAction;

            _mainThreadTokenSource = new CancellationTokenSource();
            _mainThread = new ThreadedTask<CancellationToken, bool>(ExecuteMainThreadInternal, null, "fixed queue task");

            for (int i = 0; i < maxCountThread; i++)
            {
                CreateNewThread(_mainThreadTokenSource.Token);
            }
        }

        public void Start()
        {
            if (_isStarted) return;

            _isStarted = true;
            // Stop cancels and disposes the source and lets the workers go, so a start after it
            // takes a new source; the coordinating thread then puts new workers in their place.
            if (_mainThreadTokenSource.IsCancellationRequested)
                _mainThreadTokenSource = new CancellationTokenSource();
            _mainThread.Start(_mainThreadTokenSource.Token);
            // Signalled so the coordinating thread makes a first pass at once; tasks added before
            // Start are then picked up.
            _mainResetEvent.Set();
        }

        public void Stop()
        {
            if ( ! _isStarted) return;

            try
            {
                // The token source is cancelled and disposed only once, whether Stop or Dispose
                // reaches it first.
                if ( ! _mainThreadTokenSource.IsCancellationRequested)
                {
                    _mainThreadTokenSource.Cancel();
                    _mainThreadTokenSource.Dispose();
                }
                // Wakes the coordinating thread so it sees the cancellation and returns; it is
                // waited for, so it starts no worker after the workers are let go below.
                _mainResetEvent.Set();
                _mainThread.Wait();

                ReleaseWorkers();

                var threads = _queue.Values.Where(tm => tm.State == TaskState.Started).ToList();
                foreach (TaskInQueueMetadata thread in threads)
                {
                    thread.Stop();
                }

                // Cleared entries get no finish callback and are not disposed, unlike
                // RemoveTaskInternal.
                _queue.Clear();
            }
            finally
            {
                _isStarted = false;
            }
        }

        public void AddTask(TaskInQueueMetadata taskMetadata)
        {
            // After Dispose, new tasks are silently ignored.
            if (_isDisposed) return;
            // A task with the same Id replaces the earlier entry instead of being added twice.
            _queue.AddOrUpdate(taskMetadata.Id, guid => taskMetadata, (guid, metadata) => taskMetadata);
            _mainResetEvent.Set();
        }

        public bool AbortTask(Guid taskGuid)
        {
            // Matches on Sm.Task.Id, not on the queue key used by the other overload.
            var task = _queue.Values.FirstOrDefault(tm => tm.Sm.Task.Id == taskGuid);
            
            if ( task != null)
            {
                return AbortTask(task);
            }

            return false;
        }

        public bool AbortTask(TaskInQueueMetadata taskMetadata)
        {
            TaskInQueueMetadata task;
            _queue.TryGetValue(taskMetadata.Id, out task);
            if (task != null)
            {
                task.Stop();
                // The removal reports the abort through the finish callback once, with false.
                RemoveTaskInternal(taskMetadata, isComplete: false);
            }

            // Runs even when nothing was aborted, so waiting tasks still get a worker.
            CallNextTask();
            return task != null;
        }

        public void RemoveTask(TaskInQueueMetadata taskMetadata)
        {
            RemoveTaskInternal(taskMetadata);
            CallNextTask();
        }

        public IEnumerable<TaskInQueueMetadata> ClearQueue(BpClientWaitData clientWaitData)
        {
            List<TaskInQueueMetadata> tasks;
            // Works on a snapshot list, so removing entries during the loop does not change what
            // is returned. Only waiting tasks are taken, under the lock GetNextTask picks under, so
            // a task a worker has taken is left to that worker.
            lock (_queue)
            {
                tasks = _queue.Values.Where(tm => tm.State == TaskState.NonStarted && tm.Task.BpClientWaitData.Equals(clientWaitData)).ToList();
                foreach (TaskInQueueMetadata task in tasks)
                {
                    // Each matching task's result is marked failed before its finish callback runs.
                    RemoveTaskInternal(task, true);
                }
            }

            CallNextTask();

            return tasks;
        }

        private bool ExecuteMainThreadInternal(CancellationToken token)
        {
            ConcurrentDictionary<ThreadedTask<CancellationToken, bool>, ManualResetEvent> threads = _threads;

            while (true)
            {
                _mainResetEvent.WaitOne();
                // Reset before the pass, so a Set from AddTask, CallNextTask or Stop that arrives
                // during it is kept and brings one more pass.
                _mainResetEvent.Reset();

                if (token.IsCancellationRequested || _isDisposed)
                {
                    return true;
                }

                bool locked = false;
                try
                {
                    // The flag form of Monitor.Enter lets the finally block release the lock only
                    // if it was actually taken.
                    Monitor.Enter(threads = _threads, ref locked);

                    // Replaces workers that have left the dictionary, keeping the count at the
                    // configured limit.
                    while (_threads.Count < _maxCountThread)
                    {
                        CreateNewThread(token);
                    }
                }
                finally
                {
                    if (locked) Monitor.Exit(threads);
                }

                foreach (var thread in _threads.Values)
                {
                    // Only workers not already signalled are woken; a busy worker resets its event
                    // again when it finishes.
                    if ( ! thread.WaitOne(0))
                    {
                        thread.Set();
                    }
                }
            }
        }

        private bool ExecuteThreadFromQueue(CancellationToken token)
        {
            while (true)
            {
                // A worker finds its own entry by managed thread id, since it is not handed its
                // key.
                var currentThread = _threads.Keys.FirstOrDefault(t => t.GetThread().ManagedThreadId == Thread.CurrentThread.ManagedThreadId);
                if (currentThread == null)
                {
                    return true;
                }

                // Held here, since Stop takes the worker out of the dictionary even while it runs a
                // task.
                ManualResetEvent resetEvent = _threads[currentThread];
                resetEvent.WaitOne();
                if (token.IsCancellationRequested || _isDisposed)
                {
                    return true;
                }
                // Reset before looking for a task, so a wake-up that arrives while it looks is kept.
                resetEvent.Reset();
                var tm = GetNextTask();
                if (tm == null)
                {
                    // Nothing is waiting, so the worker goes back to blocking until the
                    // coordinating thread signals it again.
                    continue;
                }

                try
                {
                    tm.Start();
                    // Start returning normally counts as completion; an exception is passed to the
                    // error callback instead.
                    ExecuteFinishAction(tm, true);
                }
                catch (Exception exc)
                {
                    ExecuteErrorAction(tm, exc);
                }
                finally
                {
                    // The entry is removed whether the task succeeded or threw, and the next
                    // waiting task is signalled. The worker resets its own event first, so the
                    // wake-up that signal brings is not cleared afterwards.
                    resetEvent.Reset();
                    RemoveTask(tm);
                }
            }
        }

        private TaskInQueueMetadata GetNextTask()
        {
            ConcurrentDictionary<Guid, TaskInQueueMetadata> concurrentDictionary = _queue;
            bool isLocked = false;

            try
            {
                Monitor.Enter(concurrentDictionary = _queue, ref isLocked);

                Thread.Sleep(500);
                List<TaskInQueueMetadata> queue = _queue.Values.ToList();
                // Oldest NonStarted task by CreateDate first, which gives FIFO order regardless of
                // dictionary order.
                TaskInQueueMetadata task =
                    queue.Where(tm => tm.State == TaskState.NonStarted)
                         .OrderBy(tm => tm.Task.CreateDate)
                         .FirstOrDefault();
                if (task != null)
                {
                    // Called while the queue lock is still held, so choosing and preparing a task
                    // happen as one step among workers taking this lock.
                    task.PrepareStart();
                    return task;
                }
            }
            finally
            {
                if (isLocked) Monitor.Exit(concurrentDictionary);
            }

            return null;
        }

        private void CreateNewThread(CancellationToken token)
        {
            ThreadedTask<CancellationToken, bool> thread;

            bool locked = false;
            ConcurrentDictionary<ThreadedTask<CancellationToken, bool>, ManualResetEvent> threads = _threads;
            try
            {
                Monitor.Enter(threads = _threads, ref locked);

                thread = new ThreadedTask<CancellationToken, bool>(ExecuteThreadFromQueue, null, "thread from guege");

                // Each new worker gets its own unsignalled event, so it blocks until the
                // coordinating thread sets it.
                _threads.AddOrUpdate(thread, thread1 => new ManualResetEvent(false),
                                     (thread1, @event) => new ManualResetEvent(false));

                thread.Start(token);
            }
            finally
            {
                if (locked) Monitor.Exit(threads);
            }
        }

        private void CallNextTask()
        {
            if (IsExistTaskInQueue())
            {
                _mainResetEvent.Set();
            }
        }

        private bool IsExistTaskInQueue()
        {
            int countNonStartedTask = _queue.Values.Count(tm => tm.State == TaskState.NonStarted);
            if (countNonStartedTask > 0)
                return true;
            return false;
        }

        private void ExecuteFinishAction(TaskInQueueMetadata taskInQueueMetadata, bool isComplete)
        {
            if (_executedAction != null)
            {
                _executedAction(taskInQueueMetadata, isComplete);
            }
        }

        private void ExecuteErrorAction(TaskInQueueMetadata taskInQueueMetadata, Exception exception)
        {
            if (_errorAction != null)
            {
                _errorAction(taskInQueueMetadata, exception);
            }
        }

        public void Dispose()
        {
            if (_isDisposed) return;
            // Set before Stop so AddTask and the worker loops see the pool as disposed.
            _isDisposed = true;
            Stop();
            if (!_mainThreadTokenSource.IsCancellationRequested)
            {
                _mainThreadTokenSource.Cancel();
                _mainThreadTokenSource.Dispose();
            }
            _mainResetEvent.Set();
            // A pool never started still has its workers waiting; they are let go as in Stop.
            ReleaseWorkers();
        }

        /// <summary>
        /// Each worker leaves the dictionary and is woken: an idle one sees the cancellation and a
        /// busy one no longer finds itself after its task, and both return.
        /// </summary>
        private void ReleaseWorkers()
        {
            foreach (var thread in _threads)
            {
                ManualResetEvent resetEvent;
                if (_threads.TryRemove(thread.Key, out resetEvent)) resetEvent.Set();
            }
        }

        private void RemoveTaskInternal(TaskInQueueMetadata taskMetadata, bool isSetError = false, bool isComplete = true)
        {
            TaskInQueueMetadata tm;
            // Only the caller whose TryRemove succeeds disposes the entry and runs its callback. A
            // second removal of the same Id does nothing.
            _queue.TryRemove(taskMetadata.Id, out tm);
            if (tm != null)
            {
                tm.Dispose();

                if (isSetError)
                {
                    var exception = new BusinessLogicException(Resource.FixedQueueTaskPool_RemoveExecute_FromQueue);
                    tm.Task.Result.SetFailed(exception);
                }
                
                ExecuteFinishAction(tm, isComplete);
            }
        }
    }
}
