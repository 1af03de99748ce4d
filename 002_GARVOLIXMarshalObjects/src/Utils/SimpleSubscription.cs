/*
 * Registers a consumer in a shared set on construction and removes it again on Dispose. Removal
 * can optionally run under the write side of a supplied ReaderWriterLockSlim. The set belongs to
 * the caller and is shared by all subscriptions made on it.
 */
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.MarshalObjects.MethodCallService;

namespace GARVOLIX.MarshalObjects.Utils
{
    public class SimpleSubscription<CONSUMER> where CONSUMER : class
    {
        protected HashSet<CONSUMER> _consumers;
        protected CONSUMER _consumer;
        private ReaderWriterLockSlim _rwLock;

        public SimpleSubscription(HashSet<CONSUMER> consumers, CONSUMER consumer)
        {
            _consumers = consumers;
            _consumer = consumer;
            // HashSet.Add leaves the set unchanged if the consumer is already present.
            _consumers.Add(consumer);
        }

        public SimpleSubscription(HashSet<CONSUMER> consumers, CONSUMER consumer, ReaderWriterLockSlim rwLock)
            : this(consumers, consumer)
        {
            _rwLock = rwLock;
        }

        public void Dispose()
        {
            ReaderWriterLockService l = null;
            try
            {
                if (_rwLock != null)
                    l = ReaderWriterLockService.GetWriter(_rwLock);

                if (_consumer != null)
                {
                    if (_consumers.Contains(_consumer))
                    {
                        _consumers.Remove(_consumer);
                        // Clearing _consumer makes a second Dispose a no-op.
                        _consumer = null;
                    }
                }
            }
            finally
            {
                // Releasing the writer in finally keeps the lock from staying held if removal
                // throws.
                if(l != null)
                    l.Dispose();    
            }
        }
    }
}
