/*
 * Holds pending log events in a first-in, first-out queue reached through one static instance,
 * with enqueue, dequeue and drain all guarded by the same lock.
 */
using System.Collections.Generic;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues
{
    public class LogQueueEvents :  Interfaces.ILogQueueEvents
    {
        /// <summary>
        /// The single shared queue; the constructor is protected, so other code reaches it through
        /// Instance or a subclass.
        /// </summary>
        public static readonly LogQueueEvents Instance = new LogQueueEvents();

        private readonly Queue<Interfaces.ILogEvent> _queue = new Queue<Interfaces.ILogEvent>();
        private readonly object _lockObj = new object();

        protected LogQueueEvents() { }

        #region ILogQueueEvents members
        public void Equeue(Interfaces.ILogEvent logEvent)
        {
            lock (_lockObj)
            {
                _queue.Enqueue(logEvent);
            }
        }

        public Interfaces.ILogEvent Dequeue()
        {
            lock(_lockObj)
            {
                // Queue.Dequeue throws InvalidOperationException when the queue is empty.
                return _queue.Dequeue();
            }
        }

        public List<Interfaces.ILogEvent> GetAll()
        {
            lock (_lockObj)
            {
                var  queuedValues = new List<Interfaces.ILogEvent>();
                // Empties the whole queue while holding the lock, so an Equeue call from another
                // thread waits until the drain finishes, and the returned list keeps the queue
                // order.
                while (_queue.Count > 0)
                    queuedValues.Add(_queue.Dequeue());
                return queuedValues;
            }
        }

        public int Count()
        {
            return _queue.Count;
        }
        #endregion ILogQueueEvents members
    }

}
