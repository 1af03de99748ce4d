using System;
using System.ServiceModel;
using System.Threading;
using GARVOLIX.NativePlayerWrap;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.PlayerService
{
    /// <summary>
    /// A window-handle player over the native player: the playback calls of IHwndPlayer go to the
    /// native player the subclass opened. The player counts in HwndPassivePlayerInstanceHolder
    /// from a successful open until it shuts down. While a file plays, its position is looked at
    /// every SEND_ALIVE_TIMEOUT ms; once it stands still the file has ended, and the client is told
    /// once through its callback's OnConnectionLost.
    /// </summary>
    public abstract class NativeHwndPlayer : BaseHwndPlayer
    {
        /// <summary>
        /// Open mode of archive playback: the player is put into file mode on every Play, and only
        /// then has a position.
        /// </summary>
        protected const ushort PlayBackFileMode = 1;

        private ushort _openMode;

        private readonly object _watchLock = new object();
        private IHwndPlayerCallback _callback;
        private Timer _endWatch;
        private long _lastPosition;

        protected NativeHwndPlayer()
        {
            PlayerId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Keeps the handle of the player just opened; a zero handle throws before the player is
        /// registered.
        /// </summary>
        protected void SetOpenedPlayer(IntPtr player, int hwnd, ushort openMode)
        {
            Hwnd = new IntPtr(hwnd);
            Player = player;
            _openMode = openMode;
            // The client's callback channel of this session (none outside a service call).
            _callback = OperationContext.Current != null ? OperationContext.Current.GetCallbackChannel<IHwndPlayerCallback>() : null;
            ThrowExceptionIfPlayerIntptrIsZero();
            HwndPassivePlayerInstanceHolder.RegisterInstance(this);
        }

        protected override void Shutdown(bool disposing)
        {
            WatchEnd(false);
            // Unregisters first, so a player that never opened is removed as well.
            HwndPassivePlayerInstanceHolder.ReleaseInstance(this);

            if (Player == IntPtr.Zero)
            {
                return;
            }

            NativePlayer.ReleasePlayer(Player);
            Player = IntPtr.Zero;
        }

        /// <summary>
        /// Plays on from where the player stands (the callers pass DateTime.MinValue).
        /// </summary>
        public override void Play(DateTime position)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            if (_openMode == PlayBackFileMode)
            {
                NativePlayer.InitializationFileMode(Player);
            }
            NativePlayer.Play(Player);
            WatchEnd(_openMode == PlayBackFileMode);
        }

        public override void Pause()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            WatchEnd(false);
            NativePlayer.Pause(Player);
        }

        public override void Stop()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            WatchEnd(false);
            NativePlayer.Stop(Player);
        }

        public override void Refresh()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.Refresh(Player);
        }

        public override bool IncreasePlaybackSpeed()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            return NativePlayer.IncreasePlaybackSpeed(Player);
        }

        public override bool DecreasePlaybackSpeed()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            return NativePlayer.DecreasePlaybackSpeed(Player);
        }

        public override bool SetPlaybackSpeed(double speed)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            return NativePlayer.SetPlaybackSpeed(Player, speed);
        }

        /// <summary>
        /// With no interval the next decoded frame is shown; otherwise the frame the interval
        /// ahead.
        /// </summary>
        public override bool ShowNextFrame(long intervalMilliseconds = 0L)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            WatchEnd(false);
            if (intervalMilliseconds == 0L)
            {
                return NativePlayer.MoveToNextFrame(Player);
            }
            return NativePlayer.SetPlaybackPosition(Player, NativePlayer.GetPlaybackPosition(Player) + intervalMilliseconds);
        }

        public override bool ShowPreviousFrame(long intervalMilliseconds = 0L)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            WatchEnd(false);
            if (intervalMilliseconds == 0L)
            {
                return NativePlayer.MoveToPreviousFrame(Player);
            }
            return NativePlayer.SetPlaybackPosition(Player, NativePlayer.GetPlaybackPosition(Player) - intervalMilliseconds);
        }

        public override bool SetPosition(long position)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            return NativePlayer.SetPlaybackPosition(Player, position);
        }

        public override StreamParameters GetStreamInfo()
        {
            ThrowExceptionIfPlayerIntptrIsZero();

            var streamInfo = new StreamInfo(0, 0, 0, BitrateType.NoBitrate, NativePlayerWrap.CodecType.UnknownCodec,
                ContainerType.UnknownContainerType, false, false, 0, 0);
            NativePlayer.GetStreamInfo(Player, streamInfo);

            long playbackPosition = 0;
            // Only archive playback has a position; live streams report 0.
            if (_openMode == PlayBackFileMode)
            {
                playbackPosition = NativePlayer.GetPlaybackPosition(Player);
            }

            // A negative frame rate means it is not known yet.
            return new StreamParameters(streamInfo.FrameSize.Width, streamInfo.FrameSize.Height, streamInfo.Bitrate,
                (uint) Math.Max(streamInfo.Fps, 0), (PlayerServiceAPI.CodecType) (int) streamInfo.CodecType, playbackPosition);
        }

        public override void SaveSnapshot(string directoryPath, string fileName)
        {
            if (string.IsNullOrEmpty(directoryPath))
            {
                throw new ArgumentException(directoryPath);
            }
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException(fileName);
            }

            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.SaveSnapshoot(Player, directoryPath, fileName);
        }

        public override bool Zoom(int x, int y, int width, int height)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            return NativePlayer.Zoom(Player, x, y, width, height);
        }

        public override bool SwitchSound(bool isSoundEnabled)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            return NativePlayer.SwitchSound(Player, isSoundEnabled);
        }

        public override void SetVolume(byte volume)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.SetVolume(Player, volume);
        }

        public override bool SetStretchMode(bool isOriginalAspectRatio)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            return NativePlayer.SetStretchMode(Player, isOriginalAspectRatio);
        }

        /// <summary>
        /// Stops watching the file's end, and starts again from now when start is set (frame steps,
        /// pause and stop leave the position standing on purpose).
        /// </summary>
        private void WatchEnd(bool start)
        {
            lock (_watchLock)
            {
                if (_endWatch != null)
                {
                    _endWatch.Dispose();
                    _endWatch = null;
                }
                if (start && _callback != null)
                {
                    _lastPosition = long.MinValue;
                    _endWatch = new Timer(CheckEnd, null, PlayerServiceApiConstants.SEND_ALIVE_TIMEOUT, PlayerServiceApiConstants.SEND_ALIVE_TIMEOUT);
                }
            }
        }

        private void CheckEnd(object state)
        {
            lock (_watchLock)
            {
                if (_endWatch == null || Player == IntPtr.Zero)
                {
                    return;
                }
                var position = NativePlayer.GetPlaybackPosition(Player);
                if (position != _lastPosition)
                {
                    _lastPosition = position;
                    return;
                }
                _endWatch.Dispose();
                _endWatch = null;
            }

            try
            {
                _callback.OnConnectionLost();
            }
            catch (CommunicationException)
            {
                // The client is gone.
            }
            catch (TimeoutException)
            {
            }
        }
    }
}
