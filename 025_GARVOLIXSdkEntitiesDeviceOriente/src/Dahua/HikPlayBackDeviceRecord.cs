/*
 * Plays back and downloads one recorded file from a Hik device channel through the HikClient
 * wrapper. Playback opens an SDK session by time, registers a raw-data callback that raises
 * frame-data events, and arms a one-shot 500 ms timer whose ticks raise frame-info events with the
 * current play time. Downloads take a separate path: a file handle is obtained by time or by name,
 * and a second one-shot timer polls progress until completion, failure or stop.
 * _playbackInProgress and _fileHandle are the state shared with the timer threads, and
 * StopPlayBack must run before a new playback can start.
 */
using System;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.SdkEntities.DeviceOriented.HikVision;

namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    /// <summary>
    /// Represents Hik playback device record.
    /// </summary>
    [Serializable]
    public class HikPlayBackDeviceRecord : PlayBackDeviceRecord
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HikPlayBackDeviceRecord"/> class.
        /// </summary>
        /// <param name="netRecordFileInfo">File search result.</param>
        /// <param name="coupledChannel">The coupled channel.</param>
        public HikPlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo, Channel coupledChannel) :
            base(netRecordFileInfo, coupledChannel)
        {
            // Seeds the base time used for position events; both start methods overwrite it with
            // the actual playback start.
            _timeStart = NetRecordFileInfo.StartTime;
        }

        #region Private consts
        /// <summary>
        /// Delay in milliseconds for both one-shot timers; each callback re-arms its own timer, so
        /// ticks never overlap.
        /// </summary>
        private const int FilePositionTimerDueTime = 500;
        /// <summary>
        /// Sentinel meaning no download is running; the download methods and StopDownload test
        /// against it.
        /// </summary>
        private const int InitialFileHandle = -1;
        #endregion

        #region Private fields
        private DateTime _timeStart;
        /// <summary>
        /// Timers are not serialized, so after deserialization these are null and are created again
        /// on the next start.
        /// </summary>
        [NonSerialized] private Timer _filePositionTimer;
        [NonSerialized] private Timer _downloadPositionTimer;
        /// <summary>
        /// Kept in a field so the delegate handed to the native SDK stays reachable and is not
        /// collected while playback runs.
        /// </summary>
        private FPlayDataCallBackV40 _cbPlayDataCallBackV40;
        /// <summary>
        /// Volatile because the position timer reads it on a thread-pool thread; it blocks a second
        /// start and ends the timer loop.
        /// </summary>
        private volatile bool _playbackInProgress;

        /// <summary>
        /// Serializes SDK calls on the playback handle between the timer callback and StopPlayBack.
        /// </summary>
        private readonly object _filePositionLockObject = new object();
        private int _playbackHandle = -1;
        /// <summary>
        /// Volatile because the download timer callback reads it from another thread.
        /// </summary>
        private volatile int _fileHandle = InitialFileHandle;
        #endregion

        #region Properties
        /// <summary>
        /// Implementor that performs calls to SDK.
        /// </summary>
        protected override SdkImplementor Imp
        {
            get { return HikSdkImplementor.Instance; }
        }

        public override int DeviceVendorType
        {
            get { return 2; }
        }
        #endregion

        #region PlayBack
        /// <summary>
        /// Starts record file playback from the beginning.
        /// </summary>
        /// <param name="hWnd">The window to play on.</param>
        public override void StartPlaybackByFile(IntPtr hWnd)
        {
            // A second start while playing is ignored; StopPlayBack must be called first to play
            // from another position.
            if (_playbackInProgress)
            {
                return;
            }
            _playbackInProgress = true;
            var netDvrVodPara = new NetDvrVodPara
            {
                struIdInfo =
                    new NetDvrStreamInfo
                    {
                        dwChannel = (uint)CoupledChannel.ChannelNumber
                    },
                struBeginTime = (NetDvrTime)NetRecordFileInfo.StartTime,
                struEndTime = (NetDvrTime)NetRecordFileInfo.EndTime,
                hWnd = hWnd
            };
            // The SDK structures carry their own byte sizes, so both dwSize fields are filled
            // after construction through Marshal.SizeOf.
            netDvrVodPara.struIdInfo.dwSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(NetDvrStreamInfo));
            netDvrVodPara.dwSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(NetDvrVodPara));

            // Uses the login of the first connection of the coupled device; First throws
            // InvalidOperationException if the device has no connections.
            _playbackHandle = HikClient.PlayBackByTime_V40(((HikDeviceConnection)CoupledChannel.CoupledDevice.DeviceConnections.First()).LoginId, netDvrVodPara);

            // The delegate is created once and reused across restarts.
            if (_cbPlayDataCallBackV40 == null)
            {
                _cbPlayDataCallBackV40 = CbPlayDataCallBackV40;
            }

            // The callback is registered before the Start command so the first data blocks already
            // reach OnNewFrameData.
            HikClient.SetPlayDataCallBack_V40(_playbackHandle, _cbPlayDataCallBackV40);
            HikClient.PlayBackControl_V40(_playbackHandle, PlayBackCode.Start);

            // Position events report this time plus the played seconds, so it must match where
            // playback began.
            _timeStart = NetRecordFileInfo.StartTime;
            StartFilePositionTimer();
        }

        /// <summary>
        /// Runs on the SDK's thread for each data block; video data is tagged 1 and every other raw
        /// data type 0, matching the header/data convention of FrameDataEventArgs.
        /// </summary>
        private void CbPlayDataCallBackV40(
            int playHandle,
            RawDataType dataType,
            IntPtr buffer,
            uint bufSize,
            IntPtr pUser)
        {
            OnNewFrameData(
                new FrameDataEventArgs(buffer, bufSize, (uint)(dataType == RawDataType.Video ? 1 : 0)));
        }

        /// <summary>
        /// Starts record file playback from <paramref name="timeStart"/>.
        /// </summary>
        /// <param name="hWnd">The window to play on.</param>
        /// <param name="timeStart">The date and time to start playback.</param>
        public override void StartPlaybackByTime(IntPtr hWnd, DateTime timeStart)
        {
            if (_playbackInProgress)
            {
                return;
            }
            _playbackInProgress = true;
            // Unlike the by-file path, this goes through the implementor and plays from timeStart
            // to the record's end; FirstOrDefault passes null when there is no connection.
            _playbackHandle = Imp.PlayBackByTimeEx(
                (HikDeviceConnection)CoupledChannel.CoupledDevice.DeviceConnections.FirstOrDefault(),
                CoupledChannel.ChannelNumber, timeStart, NetRecordFileInfo.EndTime, hWnd);

            if (_cbPlayDataCallBackV40 == null)
            {
                _cbPlayDataCallBackV40 = CbPlayDataCallBackV40;
            }

            HikClient.SetPlayDataCallBack_V40(_playbackHandle, _cbPlayDataCallBackV40);
            HikClient.PlayBackControl_V40(_playbackHandle, PlayBackCode.Start);

            // Example: timeStart 10:00:00 and a played time of 75 give a position event of
            // 10:01:15.
            _timeStart = timeStart;
            StartFilePositionTimer();
        }

        /// <summary>
        /// Stops record file playback.
        /// </summary>
        public override void StopPlayBack()
        {
            if (!_playbackInProgress)
            {
                return;
            }

            // The timer is disabled before taking the lock, so no further tick is scheduled once
            // the handle is closed.
            StopFilePositionTimer();

            // Closing the handle and clearing the flag under the lock the timer also takes means a
            // tick already querying finishes first, and a later tick sees the flag false and
            // returns.
            lock (_filePositionLockObject)
            {
                HikClient.StopPlayBack(_playbackHandle);
                _playbackHandle = -1;
                _playbackInProgress = false;
            }
        }

        void StartFilePositionTimer()
        {
            if (_filePositionTimer == null)
            {
                // The single-argument Timer starts disabled; Change with period Infinite makes
                // every arming fire once.
                _filePositionTimer = new Timer(FilePositionTimerCallback);
            }
            _filePositionTimer.Change(FilePositionTimerDueTime, Timeout.Infinite);
        }

        void FilePositionTimerCallback(object state)
        {
            // Holds the played time in seconds as returned by the SDK; it is added as seconds
            // below.
            int filePosition;
            lock (_filePositionLockObject)
            {
                // Ends the loop after StopPlayBack by returning without re-arming.
                if (!_playbackInProgress)
                {
                    return;
                }
                try
                {
                    HikClient.PlayBackControl_V40(_playbackHandle, PlayBackCode.PlayBackGetPlayedTimeEx, 0, out filePosition);
                }
                catch (Exception)
                {
                    // On a failed query the timer is not re-armed, so position events stop until
                    // playback is started again.
                    return;
                }
            }
            // Raised outside the lock so event handlers cannot delay StopPlayBack; example: start
            // 09:30:00 and position 12 give 09:30:12.
            OnNewFrameInfo(new FrameInfoEventArgs(_timeStart + TimeSpan.FromSeconds(filePosition)));
            if (_filePositionTimer != null)
            {
                // If StopPlayBack runs between the lock and this call, the re-armed tick sees the
                // flag false and ends the loop.
                _filePositionTimer.Change(FilePositionTimerDueTime, Timeout.Infinite);
            }
        }

        void StopFilePositionTimer()
        {
            if (_filePositionTimer != null)
            {
                // Only disables the timer; the same instance is reused by the next
                // StartFilePositionTimer.
                _filePositionTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Pauses or resumes the record file playback.
        /// </summary>
        /// <param name="pausePlayback"><see langword="true"/> pauses playback; <see langword="false"/> resumes.</param>
        public override void PausePlayBack(bool pausePlayback)
        {
            // Ignored when nothing is playing.
            if (!_playbackInProgress)
            {
                return;
            }
            HikClient.PlayBackControl_V40(_playbackHandle, pausePlayback ? PlayBackCode.Pause : PlayBackCode.Resume);
        }

        /// <summary>
        /// Accelerates record file playback by one step.
        /// </summary>
        public override bool FastPlayBack()
        {
            // Each call sends one fast-forward step; false only when the wrapper throws.
            try
            {
                HikClient.PlayBackControl_V40(_playbackHandle, PlayBackCode.FastForward);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Slows down record file playback by one step.
        /// </summary>
        public override bool SlowPlayBack()
        {
            // Same pattern as FastPlayBack, sending one slow-forward step.
            try
            {
                HikClient.PlayBackControl_V40(_playbackHandle, PlayBackCode.SlowForward);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Save record file
        /// <summary>
        /// Saves record file according to the specified arguments.
        /// </summary>
        /// <param name="timeStart">Starting date and time of a record file.</param>
        /// <param name="timeEnd">Ending date and time of a record file.</param>
        /// <param name="fileNameToSave">The full name of a video file to save to.</param>
        protected override void InternalDownloadByTime(DateTime timeStart, DateTime timeEnd, string fileNameToSave)
        {
            // Only one download runs at a time: a call while a handle is open returns silently, as
            // does a device with no connection.
            if (_fileHandle != InitialFileHandle)
            {
                return;
            }
            var conn = CoupledChannel.CoupledDevice.DeviceConnections.FirstOrDefault();
            if (conn == null)
            {
                return;
            }
            // Builds the condition from the channel number and the requested time range, with
            // drawFrame set to 0.
            var netDvrPlayPara = new NetDvrPlayCond
            {
                channel = (uint)CoupledChannel.ChannelNumber,
                startTime = (NetDvrTime)timeStart,
                stopTime = (NetDvrTime)timeEnd,
                drawFrame = 0
            };
            // The handle is stored before Start so StopDownload and the progress poll can reach
            // it.
            _fileHandle = HikClient.GetFileByTime_V40(((HikDeviceConnection)conn).LoginId, fileNameToSave, netDvrPlayPara);
            HikClient.PlayBackControl_V40(_fileHandle, PlayBackCode.Start);
            if (_downloadPositionTimer == null)
            {
                _downloadPositionTimer = new Timer(DownloadPositionCallback);
            }
            // Starts polling progress every 500 ms through DownloadPositionCallback.
            _downloadPositionTimer.Change(FilePositionTimerDueTime, Timeout.Infinite);
        }

        /// <summary>
        /// Saves record file according to the specified arguments.
        /// </summary>
        /// <param name="fileNameToSave">The full name of a video file to save to.</param>
        protected override void DownloadByFile(string fileNameToSave)
        {
            // Same guards as InternalDownloadByTime; here the device file is chosen by the
            // record's file name instead of a time range.
            if (_fileHandle != InitialFileHandle)
            {
                return;
            }
            var conn = CoupledChannel.CoupledDevice.DeviceConnections.FirstOrDefault();
            if (conn == null)
            {
                return;
            }
            _fileHandle = HikClient.GetFileByName(((HikDeviceConnection)conn).LoginId, NetRecordFileInfo.RecordFileName, fileNameToSave);
            HikClient.PlayBackControl_V40(_fileHandle, PlayBackCode.Start);
            if (_downloadPositionTimer == null)
            {
                _downloadPositionTimer = new Timer(DownloadPositionCallback);
            }
            _downloadPositionTimer.Change(FilePositionTimerDueTime, Timeout.Infinite);
        }

        /// <summary>
        /// Polls download progress on a timer thread and decides from the reported value whether to
        /// re-arm, finish or stop.
        /// </summary>
        void DownloadPositionCallback(object state)
        {
            // Returns when StopDownload has already reset the handle, which ends the polling loop.
            if(_fileHandle == InitialFileHandle)
            {
                return;
            }
            int position;
            try
            {
                position = HikClient.GetDownloadPos(_fileHandle);
            }
            catch (Exception)
            {
                // The wrapper throws on the SDK's -1; it is handled below as a failed download.
                position = -1;
            }
            switch (position)
            {
                // 100 closes the handle before completion is raised, so handlers see no download
                // running and may start another.
                case 100:
                    StopDownload();
                    OnDownloadCompleted();
                    break;
                // 200 closes the handle without raising completion.
                case 200:
                    StopDownload();
                    break;
                default:
                    // Example: position 42 raises a progress event of 42 and re-arms the timer;
                    // values above 100 other than 200 match no branch, so polling ends without an
                    // event.
                    if(position >= 0 && position < 100)
                    {
                        OnDownloadProgressUpdated(new DownloadProgressUpdatedEventArgs((uint) position));
                        _downloadPositionTimer.Change(FilePositionTimerDueTime, Timeout.Infinite);
                    }
                    else if (position < 0)
                    {
                        // Negative values, including the -1 used when the wrapper throws, close
                        // the handle without any event.
                        StopDownload();
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops record file saving process.
        /// </summary>
        public override void StopDownload()
        {
            if (_fileHandle == InitialFileHandle)
            {
                return;
            }

            // The field is reset before StopGetFile so a concurrent progress poll sees the
            // sentinel and returns, and a new download may start.
            var fileHandle = _fileHandle;
            _fileHandle = InitialFileHandle;
            HikClient.StopGetFile(fileHandle);
        }
        #endregion
    }
}
