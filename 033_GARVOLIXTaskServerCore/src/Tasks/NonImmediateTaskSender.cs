/*
 * Lets a caller send a task to a satellite node and block until another thread reports that task's
 * completion. SendTaskToSatellite registers a WaitItem under the satellite's server id and the
 * task id. It then starts the task through the satellite's process dispatcher and waits.
 * TaskCompleted or FailAllAwaitedTasks later removes the item and releases the waiter with a
 * finished or failed task. All access to the nested map goes through Monitor on one lock object
 * owned by the static Instance, and waiters are signalled only after that lock is released.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    public class NonImmediateTaskSender
    {
        /// <summary>
        /// Used only as the object Monitor.Enter locks on; its own reader and writer locking is
        /// never called, so every operation on _waitItems is fully exclusive.
        /// </summary>
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        /// <summary>
        /// Maps satellite name to task id to waiter; it has no locking itself, so touch it only
        /// while holding _lock.
        /// </summary>
        private readonly Collection _waitItems = new Collection();

        private NonImmediateTaskSender() { }

        private class Collection
        {
            private readonly Dictionary<String, Dictionary<Guid, WaitItem>> _collection = new Dictionary<String, Dictionary<Guid, WaitItem>>();

            /// <summary>
            /// Creates and stores an empty inner map on first use, so even removals and lookups for
            /// an unknown satellite leave an empty entry behind.
            /// </summary>
            private Dictionary<Guid, WaitItem> AcquireWaitItems(String satelliteName)
            {
                Dictionary<Guid, WaitItem> _tasksDictionary;

                if (!_collection.TryGetValue(satelliteName, out _tasksDictionary))
                {
                    _tasksDictionary = new Dictionary<Guid, WaitItem>();
                    _collection.Add(satelliteName, _tasksDictionary);
                }

                return _tasksDictionary;
            }

            public void AddWaitItem(String satelliteName, Guid taskId, WaitItem wi)
            {
                // Dictionary.Add throws ArgumentException if the same task id is already awaited
                // for this satellite.
                AcquireWaitItems(satelliteName).Add(taskId, wi);
            }

            public void RemoveWaitItem(String satelliteName, Guid taskId)
            {
                AcquireWaitItems(satelliteName).Remove(taskId);
            }

            /// <summary>
            /// Returns null when the task is not awaited, which lets TaskCompleted report false for
            /// an unexpected or already handled completion.
            /// </summary>
            public WaitItem AcquireAndRemoveWaitItem(String satelliteName, Guid taskId)
            {
                var _tasksDictionary = AcquireWaitItems(satelliteName);
                WaitItem _wi;

                if (_tasksDictionary.TryGetValue(taskId, out _wi))
                {
                    _tasksDictionary.Remove(taskId);
                }

                return _wi;
            }

            public HashSet<Guid> GetTasksSet(String satelliteName)
            {
                return new HashSet<Guid>(AcquireWaitItems(satelliteName).Keys);
            }

            /// <summary>
            /// Clears the satellite's map in the same step that takes the items, so no later
            /// TaskCompleted can find them.
            /// </summary>
            public List<WaitItem> AcquireAndRemoveWaitItems(String satelliteName)
            {
                var _tasksDictionary = AcquireWaitItems(satelliteName);
                var _wiList = new List<WaitItem>(_tasksDictionary.Values);

                _tasksDictionary.Clear();

                return _wiList;
            }
        }

        /// <summary>
        /// One blocked sender. The event starts unset, and Complete or Fail stores the task to hand
        /// back before setting it.
        /// </summary>
        private class WaitItem : IDisposable
        {
            // wait till event is set
            private readonly ManualResetEventSlim _waitEvent;

            private readonly String _satelliteName;
            private readonly BizTask _initialTask;
            private BizTask _completedTask;

            public WaitItem(String satelliteName, BizTask initialTask)
            {
                _satelliteName = satelliteName;
                _initialTask = initialTask;
                _waitEvent = new ManualResetEventSlim(false);
            }

            public BizTask Wait()
            {
                _waitEvent.Wait();
                return _completedTask;
            }

            public void Complete(BizTask task)
            {
                _completedTask = task;
                _waitEvent.Set();
            }

            /// <summary>
            /// No completed copy arrived, so the originally sent task object is marked failed and
            /// returned to the waiter.
            /// </summary>
            public void Fail(Exception ex)
            {
                _completedTask = _initialTask;
                _completedTask.Result.SetFailed(ex);
                _waitEvent.Set();
            }

            void IDisposable.Dispose()
            {
                // make sure no one is waiting
                _waitEvent.Set();
                _waitEvent.Dispose();

                // This is harmless when the item was already taken out, because Dictionary.Remove
                // on a missing key does nothing.
                Instance.RemoveWaitItemFromCollection(_satelliteName, _initialTask.Id);
            }
        }

        public static NonImmediateTaskSender Instance = new NonImmediateTaskSender();

        /// <summary>
        /// Returns false when nobody waits for this task on this satellite. The item is removed
        /// under the lock, but Complete runs after the lock is released.
        /// </summary>
        public bool TaskCompleted(String satelliteName, BizTask task)
        {
            WaitItem _wi = null;

            bool _lockAcquired = false;

            try
            {
                Monitor.Enter(_lock, ref _lockAcquired);

                _wi = _waitItems.AcquireAndRemoveWaitItem(satelliteName, task.Id);

            }
            finally
            {
                if (_lockAcquired)
                    Monitor.Exit(_lock);
            }

            if (_wi != null)
            {
                _wi.Complete(task);
                return true;
            }
            else
            {
                return false;
            }
        }

        private WaitItem AcquireWaitItem(String satelliteName, BizTask task)
        {
            var _wi = new WaitItem(satelliteName, task);

            bool _lockAcquired = false;

            try
            {
                Monitor.Enter(_lock, ref _lockAcquired);

                _waitItems.AddWaitItem(satelliteName, task.Id, _wi);

            }
            finally
            {
                if (_lockAcquired)
                    Monitor.Exit(_lock);
            }

            return _wi;
        }

        private void RemoveWaitItemFromCollection(String satelliteName, Guid taskId)
        {
            bool _lockAcquired = false;

            try
            {
                Monitor.Enter(_lock, ref _lockAcquired);

                _waitItems.RemoveWaitItem(satelliteName, taskId);

            }
            finally
            {
                if (_lockAcquired)
                    Monitor.Exit(_lock);
            }
        }

        public BizTask SendTaskToSatellite(SatelliteMetadata sm, BizTask task)
        {
            // The waiter is registered before StartTask, so a completion that arrives before Wait
            // is called still finds it. If StartTask throws, Dispose sets the event and
            // unregisters the task.
            using (var _wi = AcquireWaitItem(sm.ServerId, task))
            {
                var _pd = ServerNodeManager.GetProcessDispatcher(sm);
                _pd.StartTask(task);

                // Blocks with no timeout until TaskCompleted or FailAllAwaitedTasks signals this
                // item.
                return _wi.Wait();
            }
        }

        public HashSet<Guid> GetAwaitedTasks(String satelliteName)
        {
            bool _lockAcquired = false;

            try
            {
                Monitor.Enter(_lock, ref _lockAcquired);
                return _waitItems.GetTasksSet(satelliteName);
            }
            finally
            {
                if (_lockAcquired)
                    Monitor.Exit(_lock);
            }
        }

        /// <summary>
        /// Items are taken out under the lock and failed outside it; each waiter gets back its own
        /// sent task with the exception recorded on its result.
        /// </summary>
        public void FailAllAwaitedTasks(String satelliteName, Exception ex)
        {
            List<WaitItem> _wiToBeFailed = null;

            bool _lockAcquired = false;

            try
            {
                Monitor.Enter(_lock, ref _lockAcquired);

                _wiToBeFailed = _waitItems.AcquireAndRemoveWaitItems(satelliteName);

            }
            finally
            {
                if (_lockAcquired)
                    Monitor.Exit(_lock);
            }

            foreach (var _wi in _wiToBeFailed)
            {
                _wi.Fail(ex);
            }
        }
    }
}
