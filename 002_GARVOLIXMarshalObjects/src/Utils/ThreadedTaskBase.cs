using System;
using System.Threading;
using GARVOLIX.Utils.Logger;

namespace  GARVOLIX.MarshalObjects.Utils
{
    /// <summary>
    /// Base for a background task that runs a delegate under a captured call context and signals an
    /// event when the delegate has finished. Subclasses must create _mres in Start before
    /// ThreadBody runs.
    /// </summary>
    public abstract class ThreadedTaskBase
    {
        #region Constructor
        readonly Action<ThreadedTaskBase> _action;
        readonly Action<Exception> _exceptionHandler;
        /// <summary>
        /// Created by the subclass in Start. IsComplete, Wait and WaitFor dereference it, so they
        /// need Start to have run first.
        /// </summary>
        protected ManualResetEventSlim _mres;
        private readonly ContextData _ccData;
        
        /// <param name="exceptionHandler">Callback function for exceptions processing. When exception occured this function is called on the task thread.</param>
        protected ThreadedTaskBase(Action<ThreadedTaskBase> task, Action<Exception> exceptionHandler, ContextData contextToPopulate)
        {
            this._action = task;
            this._exceptionHandler = exceptionHandler;
            if (contextToPopulate != null)
            {
                _ccData = contextToPopulate;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Starts the task.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Stops the task.
        /// </summary>
        public abstract void Stop();

        /// <summary>
        /// True when the task body has finished.
        /// </summary>
        public bool IsComplete
        {
            get { return _mres.IsSet; }
        }

        /// <summary>
        /// Body of the thread.
        /// </summary>
        protected void ThreadBody()
        {
            CallContextService ccService = null;
            try
            {
                if (_ccData != null)
                {
                    // Restores the captured caller context on this thread so the action sees it.
                    // It is disposed in finally.
                    ccService = CallContextService.Get(_ccData);
                }
                _action(this);
            }
            catch (ThreadAbortException thread_abort_exception)
            {
                // An abort goes to the handler without logging. The runtime rethrows it when this
                // catch ends.
                if (_exceptionHandler != null)
                {
                    this._exceptionHandler(thread_abort_exception);
                }
            }
            catch (Exception e)
            {
                // Other failures are logged before the handler runs.
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
                if (_exceptionHandler != null)
                {
                    this._exceptionHandler(e);
                }
            }
            finally
            {
                // Set in every outcome, after any handler call has returned, so a returning Wait
                // means the action and handler are done. The context is disposed only after
                // waiters are released.
                _mres.Set();
                if (ccService != null)
                {
                    ccService.Dispose();
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread until the thread represented by this instance terminates.
        /// </summary>
        public void Wait()
        {
            _mres.Wait();
        }

        /// <param name="timeout">A System.TimeSpan representing the amount of time to wait. System.Threading.Timeout.InfiniteTimeSpan is -1 millisecond, which represents an infinite time-out.</param>
        public bool WaitFor(TimeSpan timeout)
        {
            try
            {
                return _mres.Wait(timeout); // Blocks while condition is true ot timeout value is passed.
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                return true;            // In this case loop in caller method will continue to work.
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
                GC.SuppressFinalize(this);

            if (_mres != null)
            {
                _mres.Dispose();
            }
        }

        ~ThreadedTaskBase()
        {
            Dispose(false);
        }
        #endregion
    }
}
