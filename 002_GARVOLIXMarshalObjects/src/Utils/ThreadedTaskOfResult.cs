/*
 * Runs a function on a dedicated background thread and passes it the task itself, so the body can
 * reach its own thread. Other threads can wait for completion and collect the result or failure.
 * Start creates the completion event, so it must precede IsComplete, Wait, WaitFor, GetResult and
 * WaitAll. By default the caller's call context is captured at construction and installed on the
 * worker through CallContextService while the body runs.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MarshalObjects.Utils
{
	public class ThreadedTask<RESULT> : IDisposable
	{
		private readonly Func<ThreadedTask<RESULT>, RESULT> _func;
		private readonly Action<Exception> _exceptionHandler;
		private Thread _th;
		private RESULT _result;
		private Exception _execException;
		private ManualResetEventSlim _mres;
		private readonly ContextData _ccData;
		private readonly string _threadName;

		public bool IsComplete { get { return _mres.IsSet; } }

		public ThreadedTask(Func<ThreadedTask<RESULT>, RESULT> task, Action<Exception> exceptionHandler, string threadName, bool populateContext = true)
			: this(task, exceptionHandler, threadName, populateContext ? ContextDataHelper.GetCallContextData() : null)
		{
		}

		public ThreadedTask(Func<ThreadedTask<RESULT>, RESULT> task, Action<Exception> exceptionHandler, string threadName, ContextData contextToPopulate)
		{
			_func = task;
			_exceptionHandler = exceptionHandler;
			_threadName = threadName;
			if (contextToPopulate != null)
			{
				_ccData = contextToPopulate;
			}
		}

		public void Start()
		{
			_mres = new ManualResetEventSlim();

			_th = new Thread(ThreadBody);
			if (_threadName != null)
				_th.Name = _threadName;
			_th.IsBackground = true;
			_th.Start();
		}

		public void Abort()
		{
			_th.Abort();
		}

		private void ThreadBody()
		{
			CallContextService ccService = null;
			try
			{
				if (_ccData != null)
				{
					ccService = CallContextService.Get(_ccData);
				}

				_result = _func(this);
			}
			catch ( ThreadAbortException ex )
			{
				// An abort is not logged, unlike other exceptions, but it is still recorded.
				// GetResult afterwards throws an AggregateException wrapping the
				// ThreadAbortException. The runtime rethrows the abort after this block, but
				// finally still runs.
				_execException = ex;
				//do nothing, it was intended
				if ( _exceptionHandler != null )
				{
					_exceptionHandler( ex );
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Thread name {0}", _threadName);
				Logger.Error(ex.Message);
				Logger.Error(ex.StackTrace);
				_execException = ex;
				if (_exceptionHandler != null)
				{
					_exceptionHandler(ex);
				}
			}
			finally
			{
				// The event is set even on failure or abort, so waiters are always released.
				_mres.Set();
				if (ccService != null)
				{
					ccService.Dispose();
				}
			}
		}

		public RESULT GetResult()
		{
			Wait();

			if (_execException != null)
				throw new AggregateException(_execException);

			return _result;
		}

		public Thread GetThread()
		{
			return _th;
		}

		public void Wait()
		{
			_mres.Wait();
		}

		public bool WaitFor(TimeSpan timeout)
		{
			try
			{
				return _mres.Wait( timeout );
			}
			catch
			{
				// Any exception from the wait is reported as completion.
				return true;
			}
		}

        public static bool WaitAll( IEnumerable<ThreadedTask<RESULT>> tasks, Int32 millisecondsTimeout = Timeout.Infinite )
        {
            // WaitHandle.WaitAll returns false on timeout. It rejects more than 64 handles and,
            // when given several handles, a calling thread in an STA.
            return WaitHandle.WaitAll( tasks.Select( task => task._mres.WaitHandle ).ToArray(), millisecondsTimeout );
        }

		#region IDisposable Members

		public void Dispose()
		{
			Dispose( true );
		}

		private void Dispose(bool disposing)
		{
			if ( disposing ) GC.SuppressFinalize( this );
			if ( _mres != null ) _mres.Dispose();
		}

		~ThreadedTask()
		{
			Dispose( false );
		}

		#endregion
	}
}
