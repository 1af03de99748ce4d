/*
 * Keeps the player paused. Entering pauses any existing player, and a PlayerException during entry
 * or during a transition to playing or closing sends the source to the error state.
 */
using System;
using GARVOLIX.MediaSource.MediaSources.Proxy;

namespace GARVOLIX.MediaSource.MediaSources.StreamSourceStates
{
    /// <summary>
    /// Состояние приостановки воспроизведения потока
    /// </summary>
    internal class PausedState : StateBase
    {
        public PausedState(IBaseStreamMediaSource context)
            : base(context)
        {
        }

        public override MediaSourceStatus Status { get { return MediaSourceStatus.Paused; } }
        
        public override void Accept()
        {
            try
            {
                // A null player is skipped, so entering this state after a failed creation does
                // nothing.
                if (Context.Player != null)
                {
                    Context.Player.Pause();
                }
            }
            catch (PlayerException)
            {
                Context.GoToProcErrorState(this);
            }
        }

        /// <summary>
        /// Left empty: nothing is running here that would need stopping when the state is left.
        /// </summary>
        public override void SwitchOff()
        {
        }

        public override void Open(IntPtr windowHandle)
        {
            //nothing to do
        }

        public override void Play()
        {
            try
            {
                // Only PlayerException is caught; any other exception from the transition reaches
                // the caller.
                Context.GoToPlayingState(this);
            }
            catch (PlayerException)
            {
                Context.GoToProcErrorState(this);
            }
        }

        public override void Pause()
        {
            //nothing to do
        }

        public override void Close()
        {
            try
            {
                Context.GoToClosingState(this);
            }
            catch (PlayerException)
            {
                Context.GoToProcErrorState(this);
            }
        }
    }
}
