/*
 * Plays a recorded file through an RTSP-vendor player obtained from the shared native player
 * manager. It overrides the base class's hooks to supply the player, the open parameters and the
 * file check. Seek, step-back and speed calls each reject a disposed source, wait for the player,
 * call it and, where they succeed, refresh stream info. When the player reports the connection
 * lost, the final position is read, the source disposes itself and MediaEnded is raised.
 */
using System;
using System.IO;
using GARVOLIX.MediaSource.MediaSources.Proxy;
using GARVOLIX.PlayerServiceAPI;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;
using GARVOLIX.Client;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.MediaSource.MediaSources.Rtsp
{
    /// <summary>
    /// Источник с поддержкой медиа-потока через шлюз
    /// </summary>
    internal class RtspFileMediaSource : BaseFileMediaSource, IRtspFileMediaSource
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public RtspFileMediaSource(string pathToFile, DateTime start, DateTime end, DateTime initialPosition):
            base(start, end, initialPosition, pathToFile)
        {
            // Runs after the base constructor has already received pathToFile.
            ExceptionHelper.ThrowIfArgumentIsNull(pathToFile, "pathToFile is null");

            // Position starts at the requested initial position before any player exists.
            Position = _initialPosition;
        }

        #region IMediaSource implementation

        /// <summary>
        /// Disposal state is part of equality, so once disposed a source no longer equals an
        /// otherwise identical undisposed one.
        /// </summary>
        public bool Equals(IRtspFileMediaSource other)
        {
            if (other == null)
            {
                return false;
            }

            return other.PathToFile == PathToFile
                && other.Start == Start
                && other.End == End
                && other.IsDisposed == IsDisposed;
        }

        public bool Equals(IMediaSource other)
        {
            return Equals(other as IRtspFileMediaSource);
        }

        public override string ToString()
        {
            return String.Format("RtspFileMediaSource for {0} at {1:dd-MM-yyyy HH:mm:ss.fff}", PathToFile, _initialPosition);
        }

        #endregion

        #region IRtspFileMediaSource implementation

        public bool SetPosition(long position)
        {
            ThrowIfDisposed();

            //Если файл еще не открылся, то ждем завершения загрузки файла, т.е. ждем, когда набор кадров формы 
            //будет записан в буфер
            WaitPlayerCreated();

            var wasSeek = _player.SetPosition(position);

            UpdateStreamInfo();

            return wasSeek;
        }

        public bool ShowPrevFrame(int milliseconds = 0)
        {
            ThrowIfDisposed();

            //Если файл еще не открылся, то ждем завершения загрузки файла, т.е. ждем, когда набор кадров формы 
            //будет записан в буфер
            WaitPlayerCreated();

            // Playback is marked as not playing before the player call, even if the step back
            // fails.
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

            //Если файл еще не открылся, то ждем завершения загрузки файла, т.е. ждем, когда набор кадров формы 
            //будет записан в буфер
            WaitPlayerCreated();

            // SpeedRatio follows the player only when the player accepts the speed.
            var isOk = _player.SetPlaybackSpeed(speed);

            if (isOk)
            {
                SpeedRatio = speed;
            }

            return isOk;
        }

        #endregion

        #region Реализация IFileMediaSource

        /// <summary>
        /// True when the file exists and can be opened for reading while other processes may still
        /// read or write it; any error counts as not openable.
        /// </summary>
        public override bool CanOpen
        {
            get
            {
                try
                {
                    if (!File.Exists(PathToFile))
                    {
                        return false;
                    }

                    File.Open(PathToFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite).Close();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        #endregion

        protected override IHwndPlayer GetPlayer()
        {
            // The callback handler is wrapped in an InstanceContext so the player service can call
            // back into this source.
            return NativePlayerManagerSingleton.Instance.GetPlayer(MarshalObjects.Marshal.MarshalVendor.Rtsp, new System.ServiceModel.InstanceContext(_playerCallbackHandler));
        }

        protected override void OpenPlayer(string pathToFile, DateTime initialPosition)
        {

            var hardwareRender = ClientParameters.IsHardwareRender;
            int speedDecodeOnlyIframe = GetSettingSpeedDecodeOnlyIframe();

            // DateTime.MinValue means no start point and maps to 0 ms.
            long initialMilliseconds = initialPosition == DateTime.MinValue ? 0 : initialPosition.ToTotalMilliseconds();

            Logger.Debug("OpenPlayer: path {0}; initialPosition {1:dd-MM-yyyy HH:mm:ss.fff}", pathToFile, initialPosition);

            // Passes the stored window handle as an int, together with the start offset and the
            // decode and render settings.
            _player.Open(_windowHandle.ToInt32(), pathToFile, initialMilliseconds, speedDecodeOnlyIframe, hardwareRender, 1);
        }

        private static int GetSettingSpeedDecodeOnlyIframe()
        {
            ISettingsSet config = IoCClient.Instance.Get<GARVOLIX.Client.ConfigClient.ConfigSettings.ISettingsSet>();
            RtspAcceleratedPlayback speedDecodeOnlyIframeSetting = config.GetSetting<RtspAcceleratedPlayback>();
            int speedDecodeOnlyIframe = 0;

            if (speedDecodeOnlyIframeSetting != null)
            {
                int speed = speedDecodeOnlyIframeSetting.TypedValue;
                if (speed == 0)
                {
                    speedDecodeOnlyIframe = 0;
                }
                else
                {
                    // A non-zero setting n becomes 2 to the power n, so 3 gives 8; a missing
                    // setting or 0 gives 0.
                    speedDecodeOnlyIframe = 1 << speed;
                }
            }
            return speedDecodeOnlyIframe;
        }

        /// <summary>
        /// Position follows the stream parameters after the base update and listeners are notified;
        /// a conversion failure is logged with the player id and rethrown.
        /// </summary>
        protected override void UpdateStreamInfo()
        {
            base.UpdateStreamInfo();

            try
            {
                Position = _streamParameters.Position.ToDateTime();
                RaisePositionChanged();
            }
            catch (Exception ex)
            {
                Logger.Debug("UpdateStreamInfo got exception for player {0}. Exception: {1} ", _player.PlayerId, ex.Message);
                throw;
            }
        }

        public override void PlayerCallbackHandler()
        {
            //Сначала закончиться воспроизведение и только потом уже освобождаются ресурсы.
            if (!PlayerIsNull())
            {
                // The last position is read from the player before Dispose, so MediaEnded
                // listeners can see where playback stopped.
                var streamParameters = _player.GetStreamInfo();
                Position = streamParameters.Position.ToDateTime();
            }

            Dispose();
            
            RaiseMediaEnded();
        }

        /// <summary>
        /// The finalizer also routes through Dispose.
        /// </summary>
        ~RtspFileMediaSource()
        {
            Dispose();
        }

        public void SetAspectRatio(bool isOriginal)
        {
        }
    }
}
