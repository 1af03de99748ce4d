/*
 * Wraps a task so that callers see either its own outcome or a TimeoutException, whichever comes
 * first. Each overload returns a TaskCompletionSource task: a one-shot Timer tries to fault it,
 * while a continuation on the source disposes the timer and copies the source's status over
 * through SetTaskResults. Both sides use Try* setters, so the first to arrive wins and the other
 * is ignored. On timeout the source task keeps running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GARVOLIX.PluginCore.Helpers
{
    public static partial class TaskWithTimeout
    {
        public static Task SetTimeout(this Task task, int millisecondsTimeout, CancellationToken? token = null)
        {
            // Completed tasks and Timeout.Infinite (-1) return the original task itself, with no
            // timer.
            if (task.IsCompleted || (millisecondsTimeout == Timeout.Infinite))
            {
                return task;
            }

            var completionSource = new TaskCompletionSource<VoidTypeStruct>();
            // A zero timeout faults the proxy at once without watching the source.
            if (millisecondsTimeout == 0)
            {
                completionSource.SetException(new TimeoutException());
                return completionSource.Task;
            }
            // The due time is millisecondsTimeout and the period is Timeout.Infinite, so the
            // callback fires at most once; with 5000 it faults the proxy after 5 s unless the
            // source finished first.
            var timer = new Timer(state =>
            {
                var completion = (TaskCompletionSource<VoidTypeStruct>)state;
                completion.TrySetException(new TimeoutException());
            }, completionSource, millisecondsTimeout, Timeout.Infinite);

            // Assigning the lambda to a variable may seem superfluous at this point
            // but without it we'd be unable to dispose the timer.

            var cancellationToken = token.HasValue ? token.Value : CancellationToken.None;

            // threadless continuation
            task.ContinueWith(executed =>
            {
                // Runs inline on the completing thread; if the optional token was cancelled
                // earlier, this body never runs and only the timer can end the proxy.
                timer.Dispose();

                SetTaskResults(executed, completionSource);

            }, cancellationToken,
            TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            return completionSource.Task;
        }

        /// <summary>
        /// Same flow as above, but a successful source passes its TResult through.
        /// </summary>
        public static Task<TResult> SetTimeout<TResult>(this Task<TResult> task, int millisecondsTimeout, CancellationToken? token = null)
        {
            if (task.IsCompleted || (millisecondsTimeout == Timeout.Infinite))
            {
                return task;
            }

            var completionSource = new TaskCompletionSource<TResult>();
            if (millisecondsTimeout == 0)
            {
                completionSource.SetException(new TimeoutException());
                return completionSource.Task;
            }
            var timer = new Timer(state =>
                                      {
                                          var completion = (TaskCompletionSource<TResult>)state;
                                          completion.TrySetException(new TimeoutException());
                                      }, completionSource, millisecondsTimeout, Timeout.Infinite);

            // Assigning the lambda to a variable may seem superfluous at this point
            // but without it we'd be unable to dispose the timer.

            var cancellationToken = token.HasValue ? token.Value : CancellationToken.None;

            // threadless continuation
            task.ContinueWith(executed =>
                                  {
                                      timer.Dispose();
                                      SetTaskResults(executed, completionSource);
                                      
                                  }, cancellationToken,
                              TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
            return completionSource.Task;
        }

        /// <summary>
        /// A fault forwards the whole AggregateException, a cancel becomes a cancel, and success
        /// copies Result from a Task&lt;TResult&gt; source or default(TResult) otherwise, as in the
        /// VoidTypeStruct case.
        /// </summary>
        private static void SetTaskResults<TResult>(Task source, TaskCompletionSource<TResult> proxy)
        {
            switch (source.Status)
            {
                case TaskStatus.Faulted:
                    proxy.TrySetException(source.Exception);
                    break;
                case TaskStatus.Canceled:
                    proxy.TrySetCanceled();
                    break;
                case TaskStatus.RanToCompletion:
                    var sourceWithResult = source as Task<TResult>;
                    proxy.TrySetResult(sourceWithResult != null ? sourceWithResult.Result : default(TResult));
                    break;
            }
        }
    }
}
