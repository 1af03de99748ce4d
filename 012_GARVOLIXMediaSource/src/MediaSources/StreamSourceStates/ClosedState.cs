/*
 * Final state of a source: entering it closes any existing player and only logs exceptions thrown
 * by that call. Open or Play start the cycle again through the opening state.
 */
using System;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MediaSource.MediaSources.StreamSourceStates
{
    /// <summary>
    /// Состояние закрытого потока
    /// </summary>
    internal class ClosedState : StateBase
    {
        public ClosedState(IBaseStreamMediaSource context) : base(context)
        {
        }

        public override MediaSourceStatus Status { get { return MediaSourceStatus.Closed; } }

        public override void Accept()
        {
            Logger.Debug(Resource.ClosedState_CompletingPlayback);

            if (Context.Player != null)
            {
                try
                {
                    // The returned task is not awaited, so only exceptions thrown synchronously
                    // are caught; the release finishes in the background.
                    Context.ClosePlayer();
                }
                catch (System.Exception ex)
                {
                    Logger.Debug("ClosedState Error:{0}", ex.Message);
                }
            }
        }

        public override void Open(IntPtr windowHandle)
        {
            Context.GoToOpeningState(this);
        }

        public override void Play()
        {
            Context.GoToOpeningState(this);
            // Play is issued after the switch, so it is handled once the source is opening.
            Context.Play();
        }

        public override void OnConnectionLost()
        {
            //nothing to do
        }

        public override void Pause()
        {
            //nothing to do
        }

        public override void Close()
        {
            //nothing to do
        }
    }
}
