/*
 * Runs the player and keeps the source's stream parameters up to date. Entering starts playback,
 * hooks up frame input, applies zoom and aspect ratio, then starts a background loop that reads
 * GetStreamInfo every 250 ms and raises the change event. If a read fails, the source is moved to
 * closing and a restart is requested. SwitchOff stops the loop and waits up to one second for it.
 * Pause and Close leave through the context and fall back to the error state if that throws.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.MediaSource.MediaSources.Proxy;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MediaSource.MediaSources.StreamSourceStates
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Состояние проигрывания потока
    /// </summary>
    internal class PlayingState : StateBase
    {
        /// <summary>
        /// Polling interval in milliseconds between stream info reads.
        /// </summary>
        private const int Timer = 250;
        private Task _updateInfoTask;
        /// <summary>
        /// Created in Accept, then cancelled, disposed and cleared in SwitchOff; Dispose cancels
        /// and disposes it when it is still set.
        /// </summary>
        private CancellationTokenSource _cts;

        public PlayingState(IBaseStreamMediaSource context)
            : base(context)
        {
        }
            
        private void UpdateStreamInfo()
        {
            try
            {
                // The player can be released while the loop still runs; such a tick is skipped.
                if (Context.Player == null)
                {
                    return;
                }

                PlayerServiceAPI.StreamParameters sp = Context.Player.GetStreamInfo();
                Context.StreamParameters = sp;
                Context.RaiseStreamInfoChanged();
            }
            catch (Exception e)
            {
                Logger.Debug("UpdateStreamInfo got exception for player {0}. Exception: {1} ", Context.Player != null ? Context.Player.PlayerId : "is null", e.Message);
                // Any failure, including the player disappearing mid-call, moves the source to
                // closing before the restart is requested.
                Context.GoToClosingState(this);
                Context.RaiseNeedRestart();
            }
        }

        public override MediaSourceStatus Status{get { return MediaSourceStatus.Playing; }}

        public override void Accept()
        {
            // Accept assumes a player exists; it is called directly, with no null check.
            Context.Player.Play(DateTime.MinValue);
            // Called after Play, so frames from SDK sources reach a player that has already been
            // told to play.
            Context.StartGettingDataFromStream();
            // The first read is synchronous, so parameters are set before the first polling tick.
            Context.StreamParameters = Context.Player.GetStreamInfo();
            Context.PerformZoom();
            SetAspectRatio(Context.IsOriginalAspectRatio);

            _cts = new CancellationTokenSource();
            CancellationToken token = _cts.Token;
            // Each pass reads the info, then waits Timer ms. Cancelling during the wait throws
            // OperationCanceledException, which ends the task as cancelled.
            _updateInfoTask = Task.Factory.StartNew(() =>
                                                        {
                                                            while (!token.IsCancellationRequested)
                                                            {
                                                                UpdateStreamInfo();
                                                                TaskHelper.DelayTask(Timer,token).Wait(token);
                                                            }
                                                        }, token);
        }

        public override void SwitchOff()
        {
            if (_cts != null)
            {
                _cts.Cancel();
                try
                {
                    // Waits at most 1000 ms. A loop still running after that keeps going until it
                    // sees its cancelled token.
                    _updateInfoTask.Wait(1000);
                }
                catch (OperationCanceledException)
                {
                    
                }
                catch (AggregateException ae)
                {
                    // A cancelled loop surfaces as an AggregateException containing
                    // OperationCanceledException and is ignored; other inner exceptions are only
                    // logged.
                    if (!ae.InnerExceptions.Any(x => x is OperationCanceledException))
                    {
                        foreach (Exception ex in ae.InnerExceptions)
                        {
                            Logger.Debug("PlayingState switch off exception: {0}", ex.Message);
                        }
                    }
                }
                _cts.Dispose();
                // Cleared so a repeated SwitchOff or a later Dispose skips the cancellation.
                _cts = null;
            }
        }

        public override void Open(IntPtr windowHandle)
        {
            //nothing to do
        }

        public override void Play()
        {
            try
            {
                Logger.Debug(Resource.Reproduction);
                Context.Player.Play(DateTime.MinValue);
            }
            catch (PlayerException)
            {
                Context.GoToProcErrorState(this);
            }
        }

        public override void Pause()
        {
            try
            {
                Context.GoToPauseState(this);
            }
            catch (Exception)
            {
                Context.GoToProcErrorState(this);
            }
        }

        public override void Close()
        {
            try
            {
                Context.GoToClosingState(this);
            }
            catch (Exception)
            {
                Context.GoToProcErrorState(this);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_cts != null)
            {
                _cts.Cancel();
                _cts.Dispose();
            }
        }

        public override void SetAspectRatio(bool original)
        {
            // Forwards the flag to the player's stretch mode; this assumes a player exists.
            Context.Player.SetStretchMode(original);
        }
    }
}
