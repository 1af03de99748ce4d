/*
 * Runs one change-stream strategy synchronously with a time limit. Start subscribes to the
 * strategy's OnExecuted, starts it with the context's token, and chains a continuation that blocks
 * on _resetEventSlim until that event arrives before it passes on the media source. The caller
 * waits up to Timeout ms for this chain. A failed, cancelled or null-result strategy yields null
 * after a Timeout pause, unless the outer wait gives up first and throws TimeoutException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.Controls.Surveillance.ChangeStreamStrategy
{
    public class ChangeStreamContext : IDisposable
    {
        /// <summary>
        /// Milliseconds; used both as the limit for the outer wait and as the pause after a failed
        /// strategy.
        /// </summary>
        private const int Timeout = 3000;
        private readonly IChangeStreamStrategy _changeStreamStrategy;
        /// <summary>
        /// Set by the OnExecuted handler; for NewMediaSourceStrategy that happens only once the new
        /// stream reports info, not when its task ends.
        /// </summary>
        private readonly ManualResetEventSlim _resetEventSlim = new ManualResetEventSlim(false);
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();


        public ChangeStreamContext(IChangeStreamStrategy changeStreamStrategy)
        {
            _changeStreamStrategy = changeStreamStrategy;
        }

        public IMediaSource Start()
        {

            try
            {
                // Clears a signal left by an earlier Start so this run waits for its own
                // OnExecuted.
                _resetEventSlim.Reset();

                // Subscribing before Start matters because ChangeMediaSourceStrategy raises the
                // event inside its task, possibly before ContinueWith is reached.
                _changeStreamStrategy.OnExecuted += _changeStreamStrategy_OnExecuted;

                var task = _changeStreamStrategy
                    .Start(_tokenSource.Token)
                    .ContinueWith(t =>
                    {
                        // The || short-circuits, so t.Result is read only on a task that ran to
                        // completion; reading it on a faulted task would throw.
                        if (t.IsCanceled || t.IsFaulted
                            || t.Result == null)
                        {
                            Thread.Sleep(Timeout);
                            return null;
                        }
                        else
                        {
                            // No time limit here; only cancelling _tokenSource, on timeout or in
                            // Dispose, releases this wait, by throwing OperationCanceledException.
                            _resetEventSlim.Wait(_tokenSource.Token);
                            return t.Result;
                        }
                    }, _tokenSource.Token,TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Current);

                // Throws OperationCanceledException if the token is cancelled during the wait, and
                // AggregateException if the continuation itself faulted or was cancelled.
                if (!task.Wait(Timeout, _tokenSource.Token))
                {
                    if (!_tokenSource.IsCancellationRequested)
                    {
                        _tokenSource.Cancel();
                    }
                    _changeStreamStrategy.Dispose();
                    throw new TimeoutException();
                }

                return task.Result;
            }
            finally
            {
                _changeStreamStrategy.OnExecuted -= _changeStreamStrategy_OnExecuted;
            }
        }

        /// <summary>
        /// Removes itself so only the first signal counts; the removal in Start's finally then
        /// finds nothing to remove, which is harmless.
        /// </summary>
        void _changeStreamStrategy_OnExecuted(object sender, EventArgs e)
        {
            ((IChangeStreamStrategy)sender).OnExecuted -= _changeStreamStrategy_OnExecuted;
            _resetEventSlim.Set();
        }

        public void Dispose()
        {
            _changeStreamStrategy.Dispose();

            // Cancelling releases any continuation still blocked in _resetEventSlim.Wait.
            if (!_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
            }
        }
    }
}
