/*
 * Serializes work per vendor id: every locker created for the same id shares one process-wide
 * semaphore that admits one holder at a time. Enter runs the given function while holding it and
 * releases it afterwards, even if the function throws. Waiting more than 20 seconds throws instead
 * of running the function.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace GARVOLIX.TaskServer.Core.Tasks.Locker
{
    public class DynamicNodeLocker : IDisposable
    {
        /// <summary>
        /// One semaphore per vendor id, created on first use and never removed from the dictionary.
        /// </summary>
        static readonly ConcurrentDictionary<int, SemaphoreSlim> SemaphoreCollection = new ConcurrentDictionary<int, SemaphoreSlim>();

        private const int Timeout = 20;

        private readonly SemaphoreSlim _waiterLock;

        private bool _entered;

        public DynamicNodeLocker(int vendorId)
        {
            _waiterLock = SemaphoreCollection.GetOrAdd(vendorId, k => new SemaphoreSlim(1, 1));                
        }

        public TResult Enter<TResult>(Func<TResult> action)
        {
            return EnterInternal(action);
        }

        private TResult EnterInternal<TResult>(Func<TResult> action)
        {
            Enter();
            try
            {                
                return action();
            }
            finally
            {
                Leave();                
            }
        }

        private void Enter()
        {            
            // Timeout is in seconds, so a waiter gives up after 20 seconds.
            bool success = _waiterLock.Wait(TimeSpan.FromSeconds(Timeout));

            if (!success)
            {
                throw new Exception(string.Format("Thread wait timeout {0}  seconds exception.", Timeout));
            }

            _entered = true;
        }

        private void Leave()
        {
            // The flag prevents a second release, so Dispose after Enter has already left does
            // nothing; an exception from Release is swallowed.
            if (!_entered)
            {
                return;
            }
            _entered = false;
            try
            {
                _waiterLock.Release();
            }
            catch (Exception)
            {                
            }
        }

        public void Dispose()
        {
            Leave();
        }
    }
}
