/*
 * Creates the player and, when creation ends, moves to whichever state was asked for last. Play,
 * Pause, Close and a lost connection that arrive meanwhile only record the target in _nextState.
 * The recording and the continuation both lock this instance, so each request lands either before
 * the decision or after it. The target is Pause unless something else is requested.
 */
using System;

namespace GARVOLIX.MediaSource.MediaSources.StreamSourceStates
{
    /// <summary>
    /// Состояние открытия потока
    /// </summary>
    internal class OpeningState : StateBase
    {
        /// <summary>
        /// Target state applied when creation finishes; written under the lock and read by the
        /// continuation on a pool thread.
        /// </summary>
        private volatile Operation _nextState;

        public OpeningState(IBaseStreamMediaSource context) : base(context)
        {
            _nextState = Operation.Pause;
        }

        public override MediaSourceStatus Status { get {return MediaSourceStatus.Opening; } }

        public override void Accept()
        {
            // A faulted creation goes to the error state, except when Close was asked for, in
            // which case closing proceeds. A cancelled creation is not faulted, so it follows
            // _nextState.
            Context.CreatePlayer().ContinueWith((task) =>
                {
                    lock (this)
                    {
                        if (task.IsFaulted && _nextState != Operation.Close)
                        {
                            Context.GoToProcErrorState(this);
                            return;
                        }

                        GoToNextState();
                    }
                });
        }

        private void GoToNextState()
        {
            switch (_nextState)
            {
                case Operation.Play:
                    Context.GoToPlayingState(this);
                    break;
                case Operation.Pause:
                    Context.GoToPauseState(this);
                    break;
                case Operation.Close:
                    Context.GoToClosingState(this);
                    break;
                case Operation.Error:
                    Context.GoToProcErrorState(this);
                    break;
                default:
                    // Reached only for an Operation value not handled above.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void Open(IntPtr windowHandle)
        {
            //nothing to do
        }

        public override void Play()
        {
            lock (this)
            {
                _nextState = Operation.Play;
            }
        }

        public override void Pause()
        {
            lock (this)
            {
                _nextState = Operation.Pause;
            }
        }

        public override void Close()
        {
            lock (this)
            {
                _nextState = Operation.Close;
                // Cancels creation so the continuation runs sooner; it still goes to closing
                // through GoToNextState.
                Context.CancelPlayerCreation();
            }

        }

        public override void OnConnectionLost()
        {
            Utils.Logger.Logger.Debug("OpeningState got OnConnectionLost for player {0} ", Context.Player != null ? Context.Player.PlayerId : "is null");
            lock (this)
            {
                _nextState = Operation.Error;
                // Recording Error before cancelling means a cancelled creation ends in the error
                // state rather than playing.
                Context.CancelPlayerCreation();
            }
        }
    }
}
