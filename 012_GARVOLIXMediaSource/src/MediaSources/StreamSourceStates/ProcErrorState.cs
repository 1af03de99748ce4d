/*
 * Entered after a failure. It closes the player, waits 5 seconds, then moves to reconnection,
 * unless Close was called by then, in which case it moves to closing instead. Open, Play, Pause
 * and a lost connection are ignored here.
 */
using System;
using System.Threading.Tasks;

namespace GARVOLIX.MediaSource.MediaSources.StreamSourceStates
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Состояние ошибки воспроизведения потока
    /// </summary>
    internal class ProcErrorState : StateBase
    {
        /// <summary>
        /// Set by Close on the caller's thread and read by the delayed task, hence volatile.
        /// </summary>
        private volatile bool goToClose;


        public ProcErrorState(IBaseStreamMediaSource context)
            : base(context)
        {
        }

        public override MediaSourceStatus Status { get { return MediaSourceStatus.Error; } }

        public override void Accept()
        {
            // The returned close task is not awaited before the choice below is made.
            Context.ClosePlayer();

            // A Close that arrived before Accept leads to closing at once, with no delay.
            if (goToClose)
            {
                Context.GoToClosingState(this);
            }
            else
                Task.Factory.StartNew(() =>
                                          {
                                              // Occupies a pool thread for 5 s; a Close during
                                              // this window turns the outcome into closing.
                                              System.Threading.Thread.Sleep(5000);
                                              if (goToClose)
                                              {
                                                  Context.GoToClosingState(this);
                                              }
                                              else
                                              {
                                                  Context.GoToReconnectionState(this);
                                              }
                                          });
        }

        public override void Open(IntPtr windowHandle)
        {
            //nothing to do
        }

        public override void Play()
        {
            //nothing to do
        }

        public override void Pause()
        {
            //nothing to do
        }

        public override void Close()
        {
            goToClose = true;
        }

        public override void OnConnectionLost()
        {
            //nothing to do
        }
    }
}
