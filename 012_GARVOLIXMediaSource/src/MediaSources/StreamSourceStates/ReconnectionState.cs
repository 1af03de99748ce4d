/*
 * Retries playback by reopening. Entering schedules a task that switches to the opening state and
 * then calls Play, so a successful creation ends in playing. Close cancels the scheduled attempt
 * before moving to closing. The token is checked before each step, so a close between steps skips
 * the rest. Open and Play requested directly switch states at once and fall back to the error
 * state if that throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.MediaSource.MediaSources.Proxy;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MediaSource.MediaSources.StreamSourceStates
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Состояние переподключения потока
    /// </summary>
    internal class ReconnectionState : StateBase
    {
        /// <summary>
        /// One source for each state instance; cancelled by Close and disposed in Dispose.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public ReconnectionState(IBaseStreamMediaSource context)
            : base(context)
        {
        }

        public override MediaSourceStatus Status { get { return MediaSourceStatus.Reconnection; } }

        public override void Accept()
        {
            Logger.Debug(Resource.ReconnectionState_TryingReconnect);
            // The try covers only scheduling the task. Exceptions inside the task are not caught
            // here and only fault that task.
            try
            {
                var ct = _cancellationTokenSource.Token;
                // Passing ct also keeps the task from running if it is cancelled before it starts.
                Task.Factory.StartNew(() =>                    
                {
                    if (ct.IsCancellationRequested)
                        return;
                    Context.GoToOpeningState(this);
                    if (ct.IsCancellationRequested)
                        return;
                    // Play is issued after the switch, so the opening state receives it and
                    // records playing as its target.
                    Context.Play();
                }, ct);
            }
            catch (PlayerException)
            {
                Context.GoToProcErrorState(this);
            }
        }

        public override void Open(IntPtr windowHandle)
        {
            try
            {
                Context.GoToOpeningState(this);
            }
            catch (Exception)
            {
                Context.GoToProcErrorState(this);
            }
        }

        public override void Play()
        {
            try
            {
                Context.GoToPlayingState(this);
            }
            catch (Exception)
            {
                Context.GoToProcErrorState(this);
            }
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
            // Cancelled first, so the pending task does not reopen the source after it has moved
            // to closing.
            _cancellationTokenSource.Cancel();
            Context.GoToClosingState(this);
        }

        public override void Dispose()
        {
            _cancellationTokenSource.Dispose();
            base.Dispose();
        }
    }
}
