/*
 * A thread-backed ThreadedTaskBase. Start creates the completion event and a named background
 * thread running ThreadBody, and the caller's call context is captured by default.
 */
using System;
using System.Threading;

namespace GARVOLIX.MarshalObjects.Utils
{
    public class ThreadedTask : ThreadedTaskBase
    {
        private Thread _th;
        private readonly string _threadName;

        public ThreadedTask(Action<ThreadedTaskBase> task, Action<Exception> exceptionHandler, string threadName, bool populateContext = true )
            : base( task, exceptionHandler, populateContext ? ContextDataHelper.GetCallContextData() : null)
        {
        	_threadName = threadName;
        }

		public override void Start()
		{
			_mres = new ManualResetEventSlim();

			_th = new Thread( ThreadBody );
			if ( _threadName != null )
				_th.Name = _threadName;
			_th.IsBackground = true;
			_th.Start();
		}

		public override void Stop()
		{
			// Thread.Abort raises ThreadAbortException in the worker. Calling Stop before Start
			// fails because _th is still null.
			_th.Abort();
		}

		public Thread GetThread()
		{
			return _th;
		}
    }
}
