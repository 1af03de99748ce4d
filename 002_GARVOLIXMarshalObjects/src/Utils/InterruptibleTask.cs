/*
 * Runs an Action on a background ThreadedTask that inherits the caller's call context and waits up
 * to a timeout. It interrupts the worker if the action is still running and reports whether it
 * finished in time.
 */
using System;

namespace GARVOLIX.MarshalObjects.Utils
{
	public class InterruptibleTask
	{
		private readonly Action _action;

		public static bool Run( Action action, TimeSpan timeout )
		{
			var it = new InterruptibleTask( action );
			using ( var tt = new ThreadedTask<object>( it.Task, null, "", true ) )
			{
				tt.Start();
				var waitResult = tt.WaitFor(timeout);
				if ( !waitResult )
				{
					// Thread.Interrupt only takes effect once the worker blocks in a wait, sleep
					// or join. A false result therefore does not mean the action has stopped.
					tt.GetThread().Interrupt();
				}
				return waitResult;
			}
		}

		private InterruptibleTask( Action action )
		{
			_action = action;
		}

		private object Task(ThreadedTask<object> task)
        {
            _action();
            return null;
        }
	}
}
