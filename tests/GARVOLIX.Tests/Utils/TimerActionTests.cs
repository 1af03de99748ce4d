/*
 * Times TimerAction in three modes: one-shot, recurrent until stopped, and stopped before it is
 * due. Runs are counted with Interlocked.
 */
using System;
using System.Threading;
using GARVOLIX.Utils.Timers;
using Xunit;

namespace GARVOLIX.Tests.Utils
{
    public class TimerActionTests
    {
        [Fact]
        public void OneShotRunsOnceAndStops()
        {
            int runs = 0;
            // Without the third argument the timer runs only once.
            using (var timer = new TimerAction(1, () => Interlocked.Increment(ref runs)))
            {
                timer.Restart(TimeSpan.FromMilliseconds(30));
                SpinWait.SpinUntil(() => runs > 0, 5000);
                // The extra 200 ms would reveal a second run if the one-shot repeated.
                Thread.Sleep(200);

                Assert.Equal(1, runs);
                Assert.False(timer.IsStarted);
            }
        }

        [Fact]
        public void RecurrentRepeatsUntilStopped()
        {
            int runs = 0;
            using (var timer = new TimerAction(1, () => Interlocked.Increment(ref runs), true))
            {
                // A 20 ms period reaches three runs quickly, and the spin waits up to 5 seconds.
                timer.Restart(TimeSpan.FromMilliseconds(20));
                SpinWait.SpinUntil(() => runs >= 3, 5000);
                timer.Stop();
                // The first pause lets a run already in progress finish before the count is taken.
                Thread.Sleep(100);
                int afterStop = runs;
                Thread.Sleep(150);

                Assert.True(afterStop >= 3);
                // No run happened in the following 150 ms, so Stop ended the repetition.
                Assert.Equal(afterStop, runs);
            }
        }

        [Fact]
        public void StopBeforeDueCancelsTheRun()
        {
            int runs = 0;
            using (var timer = new TimerAction(1, () => Interlocked.Increment(ref runs)))
            {
                timer.Restart(TimeSpan.FromMilliseconds(100));
                // Stopping 100 ms before the run is due and then waiting 250 ms shows the run was
                // cancelled, not just delayed.
                timer.Stop();
                Thread.Sleep(250);

                Assert.Equal(0, runs);
            }
        }
    }
}
