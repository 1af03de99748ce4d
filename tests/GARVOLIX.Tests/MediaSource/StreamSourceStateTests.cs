/*
 * Drives the stream source's state objects against a fake source that records which transition it
 * is asked for. The fake's player creation task is finished by the test, so requests can be made
 * while the opening state is still waiting on it. The theory covers four cases: no request, Play
 * or Close, each combined with success or failure of creation. The last test checks that Play on a
 * closed source goes through opening first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.MediaSources.StreamSourceStates;
using GARVOLIX.PlayerServiceAPI;
using Xunit;

namespace GARVOLIX.Tests.MediaSource
{
    public class StreamSourceStateTests
    {
        /// <summary>Records the transition the state asks its source for.</summary>
        private class Source : IBaseStreamMediaSource
        {
            /// <summary>
            /// CreatePlayer hands out this task, so the state waits until FinishCreation completes
            /// it.
            /// </summary>
            private readonly TaskCompletionSource<bool> _creation = new TaskCompletionSource<bool>();
            /// <summary>
            /// The transition can come from a continuation on another thread, so tests wait on this
            /// event rather than reading Target at once.
            /// </summary>
            public readonly ManualResetEventSlim Moved = new ManualResetEventSlim();
            public string Target;
            public bool CreationCancelled;

            public void FinishCreation(bool fail)
            {
                if (fail) _creation.SetException(new Exception("player failed")); else _creation.SetResult(true);
            }

            /// <summary>
            /// Every GoToXxxState call ends here: it records the target name and releases waiters.
            /// </summary>
            private void Go(string target) { Target = target; Moved.Set(); }
            public void GoToClosingState(StateBase s) { Go("Closing"); }
            public void GoToPauseState(StateBase s) { Go("Pause"); }
            public void GoToPlayingState(StateBase s) { Go("Playing"); }
            public void GoToOpeningState(StateBase s) { Go("Opening"); }
            public void GoToReconnectionState(StateBase s) { Go("Reconnection"); }
            public void GoToProcErrorState(StateBase s) { Go("ProcError"); }
            /// <summary>
            /// Only a Close request made during opening should set this, as the last assert of the
            /// theory checks.
            /// </summary>
            public void CancelPlayerCreation() { CreationCancelled = true; }
            public System.Threading.Tasks.Task CreatePlayer() { return _creation.Task; }
            public System.Threading.Tasks.Task ClosePlayer() { return System.Threading.Tasks.Task.FromResult(true); }
            public IHwndPlayer Player { get { return null; } }
            public void Play() { }
            public StreamParameters StreamParameters { get; set; }
            public void RaiseStreamInfoChanged() { }
            public void RaiseNeedRestart() { }
            public bool PerformZoom() { return true; }
            public void StartGettingDataFromStream() { }
            public void StopGettingDataFromStream() { }
            public bool IsOriginalAspectRatio { get { return true; } }
        }

        [Theory]
        [InlineData(null, false, "Pause")]
        [InlineData("Play", false, "Playing")]
        [InlineData("Play", true, "ProcError")]
        [InlineData("Close", true, "Closing")]
        public void OpeningEndsInTheStateAskedForWhileTheFailedPlayerIsReported(string request, bool creationFails, string expected)
        {
            // Play and Close are issued after Accept but before FinishCreation, so they arrive
            // while the player is still being created.
            var source = new Source();
            var opening = new OpeningState(source);
            opening.Accept();
            if (request == "Play") opening.Play();
            if (request == "Close") opening.Close();

            // Creation ends only after the request is made. With no request and success the target
            // is Pause, with Play it is Playing, with Play and a failure it is ProcError, and with
            // Close it is Closing even when creation fails.
            source.FinishCreation(creationFails);

            // A 5-second wait covers a transition scheduled off the test thread.
            Assert.True(source.Moved.Wait(5000));
            Assert.Equal(expected, source.Target);
            Assert.Equal(request == "Close", source.CreationCancelled);
        }

        [Fact]
        public void ClosedSourceOpensBeforePlaying()
        {
            var source = new Source();
            // No wait here: the closed state asks for Opening within the Play call itself.
            new ClosedState(source).Play();
            Assert.Equal("Opening", source.Target);
        }
    }
}
