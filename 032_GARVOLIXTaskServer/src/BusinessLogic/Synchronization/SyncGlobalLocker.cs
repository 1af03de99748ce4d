/*
 * Process-wide gate that one holder takes with Lock and releases with Dispose. While it is held,
 * ExecuteOrQueue defers actions into a shared queue that Dispose runs on the releasing thread.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    class SyncGlobalLocker : IDisposable
    {
        public static ConcurrentQueue<Action> QueuedActions = new ConcurrentQueue<Action>();
        public static ManualResetEventSlim _unlocked = new ManualResetEventSlim(true);
        private static readonly object _lockGate = new object();

        public static SyncGlobalLocker Lock()
        {
            while (true)
            {
                // Waits until released, then rechecks under _lockGate so only one waiter resets
                // the event; a loser loops and waits again.
                _unlocked.Wait();
                lock (_lockGate)
                {
                    if (_unlocked.IsSet)
                    {
                        return new SyncGlobalLocker();
                    }
                }
            }
        }

        public static void ExecuteOrQueue(Action action)
        {
            if (_unlocked.IsSet)
            {
                action();
            }
            else
            {
                QueuedActions.Enqueue(action);
                Action queued;
                // Drains the queue if the lock was released between the IsSet check and Enqueue,
                // so the action is not left sitting in the queue.
                while (_unlocked.IsSet && QueuedActions.TryDequeue(out queued))
                {
                    if (queued != null)
                    {
                        queued();
                    }
                }
            }
        }

        SyncGlobalLocker()
        {
            _unlocked.Reset();
        }

        public void Dispose()
        {
            _unlocked.Set();
            Action action;
            while (QueuedActions.TryDequeue(out action))
            {
                if (action != null)
                {
                    action();
                }
            }
        }
    }
}
