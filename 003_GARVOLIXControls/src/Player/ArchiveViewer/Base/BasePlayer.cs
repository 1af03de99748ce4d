/*
 * Hosts archive video playback in a WinForms drawing surface for one file media source at a time.
 * OpenAsync checks compatibility, then under a lock detaches and disposes the previous source,
 * attaches the new one and opens it on DrawHandle. Every other call does work only once a source
 * is open and not disposed, and otherwise returns false. Transport, seek, sound and snapshot calls
 * run as thread-pool tasks that forward to the source, while the mouse wheel and left-button drags
 * go to a shared ZoomController. Source events are re-raised with this player as sender, and
 * derived players supply play, speed and source matching.
 */
#region using

using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GARVOLIX.MediaSource;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.Controls.Surveillance;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Player;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Helpers;

#endregion

namespace GARVOLIX.Controls.Player.ArchiveViewer.Base
{
    public abstract class BasePlayer : SurveillancePanelDrawView, INativePlayer
    {
        /// <summary>
        /// Set only by OpenAsync and disposed by OpenAsync or Dispose; each public operation first
        /// checks it for null or IsDisposed.
        /// </summary>
        protected IFileMediaSource CurrentSource;
        private readonly object _lockObject = new object();
        /// <summary>
        /// Position carried by the previous PositionChanged event; it stays DateTime.MinValue until
        /// the first event, so the first event reports MinValue as the earlier position.
        /// </summary>
        private DateTime _prevPosition;

        private bool _isDisposed;

        /// <summary>
        /// Last accepted playback speed, 1 by default; RtspPlayer and SdkPlayer update it and
        /// reapply it in their PlayAsync.
        /// </summary>
        protected double _speed = 1;
        protected ZoomController ZoomController = new ZoomController();

        protected BasePlayer()
        {
            MouseWheel += BasePlayer_MouseWheel;
            SetBackColor(Color.Transparent);
        }

        /// <summary>
        /// After a resize the letterbox margins are recomputed for the new size, but only while a
        /// live source is open.
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            if (CurrentSource == null || CurrentSource.IsDisposed)
            {
                return;
            }

            SetAspectRatio();
        }


        /// <summary>
        /// A left press sets the anchor that later MouseMoveEvent calls pan from, even when no
        /// source is open.
        /// </summary>
        public void MouseDownEvent(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ZoomController.ResetDragPosition(e.Location.X, e.Location.Y);
            }
        }

        /// <summary>
        /// Panning happens only for left-button drags and only while a source is open.
        /// </summary>
        public void MouseMoveEvent(MouseEventArgs e)
        {
            if (CurrentSource == null || CurrentSource.IsDisposed)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                ZoomController.OnMouseMove(e.Location.X, e.Location.Y);
            }
        }

        private void BasePlayer_MouseWheel(object sender, MouseEventArgs e)
        {
            if (CurrentSource == null || CurrentSource.IsDisposed)
            {
                return;
            }
            ZoomController.OnWheel(e.Delta, e.Location.X, e.Location.Y, Size);
        }


        public abstract Task<bool> PlayAsync(CancellationToken token);

        /// <summary>
        /// Runs on the thread pool; if the token is already cancelled when StartNew is called, the
        /// task ends cancelled and the source is not paused.
        /// </summary>
        public virtual Task<bool> PauseAsync(CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                CurrentSource.Pause();
                return true;
            }, token);
        }

        public virtual Task<bool> MoveToPreviousFrameAsync(int milliseconds, CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                return CurrentSource.ShowPrevFrame(milliseconds);
            }, token);
        }

        public virtual Task<bool> MoveToNextFrameAsync(int milliseconds, CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                return CurrentSource.ShowNextFrame(milliseconds);
            }, token);
        }

        public abstract Task<bool> SetPlaybackSpeedAsync(double speed, CancellationToken token);

        public virtual Task<bool> SetPlaybackPositionAsync(DateTime position, CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                // Only Start <= position < End is accepted: for an archive from 10:00 to 11:00,
                // 10:00 is sought but 11:00 returns false.
                if (CurrentSource.Start > position || position >= CurrentSource.End)
                {
                    return false;
                }

                // Cancellation is checked once more after validation and before the seek, so a
                // cancelled request ends the task as cancelled instead of seeking.
                token.ThrowIfCancellationRequested();

                return CurrentSource.SetPosition(position.ToTotalMilliseconds());
            }, token);
        }


        public virtual Task<bool> SwitchSoundAsync(bool isSoundEnabled, CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                // The result is the sound flag the source reports after the assignment, not a
                // success flag, so turning sound off on an open source returns false.
                CurrentSource.IsSoundEnabled = isSoundEnabled;
                return CurrentSource.IsSoundEnabled;
            }, token);
        }

        /// <summary>
        /// Returns true once SaveSnapshot returns; an exception from it faults the task instead.
        /// </summary>
        public virtual Task<bool> SaveSnapshotAsync(string directoryPath, string fileName, CancellationToken token)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                if (CurrentSource == null || CurrentSource.IsDisposed)
                {
                    return false;
                }

                CurrentSource.SaveSnapshot(directoryPath, fileName);
                return true;
            }, token);
        }



        /// <summary>
        /// Reports the stored _speed, not a value read back from the source.
        /// </summary>
        public double Speed
        {
            get
            {
                return _speed;
            }
        }


        public virtual Task<bool> OpenAsync(IMediaSource mediaSource, CancellationToken token, bool forceReopen = false)
        {
            // An incompatible source is rejected at once with a completed false task, and the
            // current source stays in place.
            if (!CompatibleWithSource(mediaSource))
            {
                return TaskHelper.InTask(false);
            }

            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                lock (_lockObject)
                {
                    // Opening the source that is already current is skipped unless forceReopen is
                    // set.
                    if (!forceReopen && CurrentSource != null && CurrentSource.Equals(mediaSource))
                    {
                        return true;
                    }

                    if (CurrentSource != null && (!CurrentSource.Equals(mediaSource) || forceReopen))
                    {
                        // Handlers are detached and the zoom controller unbound before disposal,
                        // so the old source no longer raises events into this player or serves
                        // zoom.
                        CurrentSource.MediaEnded -= _currentSource_MediaEnded;
                        CurrentSource.PositionChanged -= _currentSource_PositionChanged;
                        ZoomController.SetMediaSource(null);
                        CurrentSource.Dispose();
                    }

                    // The cast relies on CompatibleWithSource having accepted the source.
                    CurrentSource = (IFileMediaSource)mediaSource;
                    CurrentSource.MediaEnded += _currentSource_MediaEnded;
                    CurrentSource.PositionChanged += _currentSource_PositionChanged;

                    // The draw handle is read on the UI thread. The open runs inside the lock, so an
                    // overlapping open cannot replace or dispose the source while it is opened.
                    var handle = DispatcherHelper.CheckInvokeOnUI(() => DrawHandle);

                    CurrentSource.Open(handle);
                    // A new source starts stretched to fill the panel; the zoom controller is then
                    // bound to it and restored.
                    CurrentSource.SetAspectRatio(false);
                    ZoomController.SetMediaSource(CurrentSource);
                    ZoomController.Restore();
                }

                return true;
            }, token);
        }

        /// <summary>
        /// Reads the source's original frame size, so it needs an opened source; the size is
        /// truncated to whole pixels before the panel layout uses it.
        /// </summary>
        public virtual void SetAspectRatio(bool isOriginal)
        {
            SetAspectRatio(isOriginal,
                new Size((int)CurrentSource.OriginalFrameSizeWidth, (int)CurrentSource.OriginalFrameSizeHeight));
        }

        public abstract bool CompatibleWithSource(IMediaSource source);



        #region Events

        public event EventHandler MediaEnded;
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Re-raises the source's position change with this player as sender, pairing the last
        /// reported position with the current one and passing false for all four flags.
        /// </summary>
        private void _currentSource_PositionChanged(object sender, System.EventArgs e)
        {
            var handler = PositionChanged;

            if (handler != null)
            {
                handler.Invoke(this, new PositionChangedEventArgs(_prevPosition, CurrentSource.Position, false, false, false, false));
            }

            // Updated even when nobody listens, so the next event still carries the real previous
            // position.
            _prevPosition = CurrentSource.Position;
        }

        private void _currentSource_MediaEnded(object sender, System.EventArgs e)
        {
            var handler = MediaEnded;
            if (handler != null)
            {
                handler.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// The base control is disposed first; the flag then makes later calls skip the cleanup, so
        /// the handlers are detached and the source disposed only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;

            if (CurrentSource != null)
            {
                CurrentSource.MediaEnded -= _currentSource_MediaEnded;
                CurrentSource.PositionChanged -= _currentSource_PositionChanged;
                CurrentSource.Dispose();
            }

            ZoomController.Reset();
        }

        #endregion

    }
}
