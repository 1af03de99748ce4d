/*
 * Drives a native video player that renders into a window handle. Open creates the native player
 * from vendor type, open mode, path and window, then registers the instance with
 * HwndPassivePlayerInstanceHolder. Each control method forwards to NativePlayer with the stored
 * handle and throws InvalidOperationException when there is none. Shutdown unregisters the
 * instance and releases the handle, and Dispose and the finalizer both go through it. Open mode 1
 * counts as file playback, which adds an initialization step to Play and a position read to
 * GetStreamInfo.
 */
using System;
using GARVOLIX.NativePlayerWrap;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.PlayerService
{
    public class HwndPlayer : IHwndPassivePlayer, IHwndPlayer, IDisposable
    {
        /// <summary>
        /// Compared with _openMode to switch on the file-playback steps in Play and GetStreamInfo.
        /// </summary>
        private const ushort PlayBackFileMode = 1;

        private ushort _vendorType;
        private ushort _openMode;
        private string _rtspPath;
        private IntPtr _hwnd;
        /// <summary>
        /// IntPtr.Zero means the player was never created or was already released, and every
        /// guarded method rejects that state.
        /// </summary>
        private IntPtr _playerIntPtr;

        public void Open(ushort vendorType, ushort openMode, string rtspPath, Int32 hwnd)
        {
            _hwnd = new IntPtr(hwnd);
            _rtspPath = rtspPath;
            _openMode = openMode;
            _vendorType = vendorType;

            // Both callbacks are passed as null, and the open mode is widened to UInt32 for the
            // native call.
            _playerIntPtr = NativePlayerWrap.NativePlayer.GetLivePlayer(_vendorType, (NativePlayer.DecodeCallback)null,
                (NativePlayer.EndInitCallback)null, _rtspPath, (UInt32)_openMode, _hwnd);
            // If creation returned zero, this throws before registration, so a failed Open leaves
            // the instance unregistered.
            ThrowExceptionIfPlayerIntptrIsZero();

            HwndPassivePlayerInstanceHolder.RegisterInstance(this);
        }

        public void Play()
        {
            ThrowExceptionIfPlayerIntptrIsZero();

            // In file mode the initialization call runs on every Play, not only the first one.
            if (_openMode == PlayBackFileMode)
            {
                NativePlayer.InitializationFileMode(_playerIntPtr);
            }

            NativePlayer.Play(_playerIntPtr);
        }

        public void ShowNextFrame()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.MoveToNextFrame(_playerIntPtr);
        }

        public void ShowPrevFrame()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.MoveToPreviousFrame(_playerIntPtr);
        }

        public void IncreasePlaybackSpeed()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.IncreasePlaybackSpeed(_playerIntPtr);
        }

        public void DecreasePlaybackSpeed()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.DecreasePlaybackSpeed(_playerIntPtr);
        }

        public void Pause()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.Pause(_playerIntPtr);
        }

        public void Refresh()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.Refresh(_playerIntPtr);
        }

        public void Stop()
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.Stop(_playerIntPtr);
        }

        public void Shutdown()
        {
            // Unregistration runs before the zero check, so it also happens for a player that was
            // never opened or is already shut down.
            HwndPassivePlayerInstanceHolder.ReleaseInstance(this);

            if (_playerIntPtr == IntPtr.Zero)
            {
                return;
            }

            NativePlayer.ReleasePlayer(_playerIntPtr);
            // With the handle zeroed, a repeated Shutdown does not release it a second time, and
            // later guarded calls throw.
            _playerIntPtr = IntPtr.Zero;

        }

        public StreamParameters GetStreamInfo()
        {
            ThrowExceptionIfPlayerIntptrIsZero();

            // The native call receives this zeroed object, and the values read below are taken
            // from it afterwards.
            var streamInfo = new StreamInfo(0, 0, 0, default(BitrateType), default(CodecType),
                default(ContainerType), false, false, 0, 0);
            NativePlayer.GetStreamInfo(_playerIntPtr, streamInfo);

            // Outside file mode the reported position stays 0.
            long playbackPosition = 0;
            if (_openMode == PlayBackFileMode)
            {
                playbackPosition = NativePlayer.GetPlaybackPosition(_playerIntPtr);
            }

            var streamParameters = new StreamParameters((int) streamInfo.FrameSize.Width,
                (int) streamInfo.FrameSize.Height,
                (int) streamInfo.Bitrate, streamInfo.Fps, playbackPosition);

            return streamParameters;
        }

        public void SetVolume(byte volume)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.SetVolume(_playerIntPtr, volume);
        }

        public void SwitchSound(bool isSoundEnabled)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.SwitchSound(_playerIntPtr, isSoundEnabled);
        }

        public void SaveSnapshot(string directoryPath, string fileName)
        {
            if (string.IsNullOrEmpty(directoryPath))
            {
                // The exception message is the rejected value itself, so it is null or empty.
                throw new ArgumentException(directoryPath);
            }
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException(fileName);

            }

            // The arguments are checked before the handle, so bad arguments raise
            // ArgumentException even on a closed player.
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.SaveSnapshoot(_playerIntPtr, directoryPath, fileName);
        }

        public void SetStretchMode(bool isOriginalAspectRatio)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            NativePlayer.SetStretchMode(_playerIntPtr, isOriginalAspectRatio);
        }

        private void ThrowExceptionIfPlayerIntptrIsZero()
        {
            if (_playerIntPtr == IntPtr.Zero)
            {
                throw new InvalidOperationException();
            }
        }

        public void InputData(byte[] buffer)
        {
            ThrowExceptionIfPlayerIntptrIsZero();
            // The whole buffer is handed over, with its Length as the byte count.
            NativePlayer.InputData(_playerIntPtr, buffer, (UInt32)buffer.Length);
        }

        public void Dispose()
        {
            Shutdown();
        }

        /// <summary>
        /// Dispose does not suppress finalization, so the finalizer can still run after an explicit
        /// Dispose. The zeroed handle prevents a second native release, although ReleaseInstance is
        /// called again.
        /// </summary>
        ~HwndPlayer()
        {
            Dispose();
        }
    }
}
