using System;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.MarshalObjects.Utils
{
    /// <summary>
    /// Runs ThreadBody on a thread-pool Task. With populateContext, the caller's context is
    /// captured at construction, on the constructing thread.
    /// </summary>
    public class ThreadedTaskPool : ThreadedTaskBase
    {
        #region Members
        private Task _th;
        private readonly string _threadName;
        #endregion

        #region Constructor
        /// <param name="exceptionHandler">Callback function for exceptions processing. When exception occured this function is called on the task thread.</param>
        /// <param name="populateContext">If true Context will be populated with parent call context. Use it when Context may not be set before calling Start(), e.g. Sync operation.
        /// For async operations Context will be populated when Start() called, and there is no need to populate context here.</param>
        public ThreadedTaskPool(Action<ThreadedTaskBase> task, Action<Exception> exceptionHandler, string threadName, bool populateContext = true)
            : base(task, exceptionHandler, populateContext ? ContextDataHelper.GetCallContextData() : null)
        {
            this._threadName = threadName;
        }
        #endregion

        #region Members

        /// <summary>
        /// Starts thread with user defined function.
        /// </summary>
        public override void Start()
        {
            // Created before the Task starts, so ThreadBody can always Set it.
            this._mres = new ManualResetEventSlim();
            this._th = new Task(ThreadBody);
            _th.Start();
        }

        public override void Stop()
        {
        }
        #endregion
    }
}
