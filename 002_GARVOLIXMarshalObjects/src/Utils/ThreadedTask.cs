/*
 * Runs a function of a state value on a dedicated background thread and lets other threads wait
 * for it and collect its result or failure. Start creates a ManualResetEventSlim that is set when
 * the body ends, however it ends. GetResult, Wait, WaitFor and IsComplete all use that event, so
 * Start must come first. When context data is given, the worker installs it through
 * CallContextService while the function runs.
 */
using System;
using System.Threading;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MarshalObjects.Utils
{
	public class ThreadedTask<STATE, RESULT> : IDisposable
	{
		Func<STATE, RESULT> _func;
		Action<Exception> _exceptionHandler;
		Thread _th;
		RESULT _result;
		STATE _state;
		Exception _execException;
		ManualResetEventSlim _mres;
		ContextData _ccData;
		string _threadName;

		public bool IsComplete { get { return _mres.IsSet; } }

		/// <summary>
		/// Here context is not captured by default. When it is requested, the context taken is the
		/// caller's CallContextData at construction time, not at Start.
		/// </summary>
		public ThreadedTask(Func<STATE, RESULT> task, Action<Exception> exceptionHandler, string threadName, bool populateContext = false)
			: this(task, exceptionHandler, threadName, populateContext ? ContextDataHelper.GetCallContextData() : null)
		{
		}

		public ThreadedTask(Func<STATE, RESULT> task, Action<Exception> exceptionHandler, string threadName, ContextData contextToPopulate)
		{
			_func = task;
			_exceptionHandler = exceptionHandler;
			_threadName = threadName;
			if (contextToPopulate != null)
			{
				_ccData = contextToPopulate;
			}
		}

		public void Start(STATE state)
		{
			_state = state;
			_mres = new ManualResetEventSlim();

			_th = new Thread(ThreadBody);
			if (_threadName != null)
				_th.Name = _threadName;
			_th.IsBackground = true;
			_th.Start();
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

				_result = _func(_state);
			}
			catch (ThreadAbortException ex)
			{
				//do nothing, it was intended
				if (_exceptionHandler != null)
				{
					_exceptionHandler(ex);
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
				// Setting the event before disposing the context service lets waiters resume while
				// the worker is still restoring its previous context.
				_mres.Set();
				if (ccService != null)
				{
					ccService.Dispose();
				}
			}
		}

		public RESULT GetResult()	//blocking method waiting for task complettion
		{
			Wait();

			// A failure in the body surfaces here as an AggregateException wrapping the original
			// exception.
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
				// Any exception from the wait, for example after the event has been disposed, is
				// reported as completion.
				return _mres.Wait( timeout );
			}
			catch
			{
				return true;
			}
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
