using System;
using System.ServiceModel;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MediaSource.MediaSources.Args;
using GARVOLIX.MediaSource.MediaSources.Proxy;
using GARVOLIX.MediaSource.MediaSources.RetranslatorStreams;
using GARVOLIX.PlayerServiceAPI;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MediaSource.MediaSources.Sdk
{
    /// <summary>
    /// Archive file (or device record) relayed by the server and decoded by the vendor SDK player:
    /// the frames read from the stream are pushed into the player, and speed changes go to both the
    /// player and the stream reader.
    /// </summary>
    internal class SdkFileMediaSource : BaseFileMediaSource, ISdkFileMediaSource
    {
        /// <summary>
        /// Open mode of a stream that comes from an archive (IHwndPlayer.Open).
        /// </summary>
        private const ushort ArchiveOpenMode = 1;

        private readonly IRetranslatorStream _stream;
        private readonly int _userData;

        public SdkFileMediaSource(IRetranslatorStream stream, DateTime start, DateTime end, DateTime initialPosition, string pathToFile, int userData)
            : base(start, end, initialPosition, pathToFile)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            _stream = stream;
            _userData = userData;
        }

        /// <summary>
        /// The server stopped relaying the stream (the stream's own event).
        /// </summary>
        public event EventHandler OnStopTranslator
        {
            add { _stream.OnStopTranslator += value; }
            remove { _stream.OnStopTranslator -= value; }
        }

        #region ISdkFileMediaSource implementation

        public bool IncreasePlaybackSpeed()
        {
            ThrowIfDisposed();
            WaitPlayerCreated();

            if (!_player.IncreasePlaybackSpeed())
            {
                return false;
            }

            _stream.IncreaseSpeed();
            SpeedRatio *= 2;
            return true;
        }

        public bool DecreasePlaybackSpeed()
        {
            ThrowIfDisposed();
            WaitPlayerCreated();

            if (!_player.DecreasePlaybackSpeed())
            {
                return false;
            }

            _stream.DecreaseSpeed();
            SpeedRatio /= 2;
            return true;
        }

        public bool ShowPrevFrame(int milliseconds = 0)
        {
            ThrowIfDisposed();
            WaitPlayerCreated();

            _isPlaying.Reset();

            if (_player.ShowPreviousFrame(milliseconds))
            {
                UpdateStreamInfo();
                return true;
            }

            return false;
        }

        public bool SetPlaybackSpeed(double speed)
        {
            ThrowIfDisposed();
            WaitPlayerCreated();

            var isOk = _player.SetPlaybackSpeed(speed);
            if (isOk)
            {
                SpeedRatio = speed;
            }

            return isOk;
        }

        public bool SetPosition(long position)
        {
            ThrowIfDisposed();
            WaitPlayerCreated();

            // The position comes as ms since 1970 (as Position.ToTotalMilliseconds()); the player seeks by its own count.
            var wasSeek = _player.SetPosition(position - _initialPosition.ToTotalMilliseconds());
            UpdateStreamInfo();
            return wasSeek;
        }

        public void SetAspectRatio(bool isOriginal)
        {
            ThrowIfDisposed();
            WaitPlayerCreated();
            _player.SetStretchMode(isOriginal);
        }

        public bool Equals(IMediaSource other)
        {
            var source = other as ISdkFileMediaSource;
            return source != null
                && source.PathToFile == PathToFile
                && source.Start == Start
                && source.End == End
                && source.IsDisposed == IsDisposed;
        }

        #endregion

        protected override IHwndPlayer GetPlayer()
        {
            return NativePlayerManagerSingleton.Instance.GetPlayer((MarshalVendor)_stream.DeviceVendorType, new InstanceContext(_playerCallbackHandler));
        }

        protected override void OpenPlayer(string pathToFile, DateTime initialPosition)
        {
            Logger.Debug("{0} OpenPlayer: path {1}; initialPosition {2:dd-MM-yyyy HH:mm:ss.fff}", _userData, pathToFile, initialPosition);

            // No url: the frames are pushed in through InputData once the player is open.
            _player.Open(checked((ushort)_stream.DeviceVendorType), ArchiveOpenMode, null, 5000, _windowHandle.ToInt32(), 1, _stream.IsHardwareRender());
        }

        protected override void OnAfterOpen(CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            _stream.NewFrameData += Stream_NewFrameData;
        }

        protected override void OnBeforeClose()
        {
            _stream.NewFrameData -= Stream_NewFrameData;
            base.OnBeforeClose();
        }

        protected override void UpdateStreamInfo()
        {
            base.UpdateStreamInfo();

            if (!PlayerIsNull())
            {
                Position = ToPosition(_streamParameters.Position);
                RaisePositionChanged();
            }
        }

        public override void PlayerCallbackHandler()
        {
            // The last position is read before Dispose releases the player.
            if (!PlayerIsNull())
            {
                Position = ToPosition(_player.GetStreamInfo().Position);
            }

            Dispose();
            RaiseMediaEnded();
        }

        /// <summary>
        /// The SDK player counts its position in ms from the first frame it got, and the stream
        /// starts at the initial position (the reader was opened there).
        /// </summary>
        private DateTime ToPosition(long playerPosition)
        {
            return _initialPosition.AddMilliseconds(playerPosition);
        }

        private void Stream_NewFrameData(object sender, FrameDataEventArgs e)
        {
            var passivePlayer = _player as IHwndPassivePlayer;
            if (passivePlayer == null || e.ManagedBuffer == null)
            {
                return;
            }

            try
            {
                passivePlayer.InputData(e.ManagedBuffer);
            }
            catch (PlayerException ex)
            {
                Logger.Debug("{0} InputData failed for player {1}: {2}", _userData, _player.PlayerId, ex.Message);
            }
        }
    }
}
