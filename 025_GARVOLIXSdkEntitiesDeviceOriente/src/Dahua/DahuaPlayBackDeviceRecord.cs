/*
 * Plays back and downloads a recorded Dahua channel segment through the SDK implementor and
 * DhClient, passing raw stream data to subscribers and parsing it with a stream analyzer to report
 * per-frame timestamps. Both playback start methods first run PreparePlayBack, which stops any
 * earlier playback, caches the callback delegates and creates a fresh analyzer handle. The SDK
 * then feeds data into DownloadDataCallBack and progress into DownloadPosCallBack. _playLockObject
 * keeps StopPlayBack and the data callback from using _playbackId and the analyzer handle at the
 * same time. Downloads run one at a time, tracked by _downloadId, and their time-based progress
 * callback is adapted onto the same progress handler.
 */
using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper.Dahua;
using GARVOLIX.SdkWrapper.Dahua.StreamAnalyzer;

namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    public class DahuaPlayBackDeviceRecord : PlayBackDeviceRecord
    {
        private const string OutputFileName = "test_downloaded_Dahua_data.avi";

        /// <summary>
        /// Keeping these delegates in fields keeps them reachable for as long as native code may
        /// call them. Each is created once and reused across playbacks.
        /// </summary>
        private FRealDataCallBack _cbDownloadDataCallBack;
        private FDownloadPosCallBack _cbDownloadPosCallBack;
        private FTimeDownloadPosCallBack _cbTimeDownloadPosCallBack;

        /// <summary>
        /// Zero means no active playback. Control methods pass this id to the SDK unchanged, and
        /// the data callback compares incoming ids against it.
        /// </summary>
        private int _playbackId;
        /// <summary>
        /// Zero means no download. While it is nonzero, InternalDownloadByTime ignores new
        /// requests.
        /// </summary>
        private int _downloadId;
        private bool _isDownloadInProgress;
        /// <summary>
        /// Created for each playback in PreparePlayBack and destroyed in StopPlayBack, which then
        /// sets it back to IntPtr.Zero.
        /// </summary>
        private IntPtr _anaHandle;
        private object _playLockObject = new object();

        public DahuaPlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo, Channel coupledChannel)
            : base(netRecordFileInfo, coupledChannel)
        {
        }

        protected override SdkImplementor Imp
        {
            get { return DahuaSdkImplementor.Instance; }
        }

        public override int DeviceVendorType
        {
            get { return DeviceManager.DahuaId; }
        }

        private void PreparePlayBack()
        {
            // Stopping the previous playback destroys its analyzer handle before a new handle
            // overwrites the field.
            if (_playbackId != 0)
                StopPlayBack();
            if (_cbDownloadDataCallBack == null)
                _cbDownloadDataCallBack = DownloadDataCallBack;
            if (_cbDownloadPosCallBack == null)
                _cbDownloadPosCallBack = DownloadPosCallBack;

            try
            {
                // Exceptions here are swallowed, so playback still starts if the analyzer cannot
                // be created. The data callback also swallows its own analyzer errors.
                _anaHandle = DhStreamAnalyzer.CreateStream();
                DhStreamAnalyzer.ClearBuffer(_anaHandle);
            }
            catch
            {
            }
        }

        public override void StartPlaybackByFile(IntPtr hWnd)
        {
            PreparePlayBack();
            // Uses the first device connection, and First throws if there is none. The returned id
            // is what DownloadDataCallBack matches against.
            _playbackId = Imp.PlaybackByRecordFile(CoupledChannel.CoupledDevice.DeviceConnections.First(),
                                                   CoupledChannel, NetRecordFileInfo, hWnd, _cbDownloadPosCallBack,
                                                   _cbDownloadDataCallBack);
        }

        public override void StartPlaybackByTime(IntPtr hWnd, DateTime timeStart)
        {
            PreparePlayBack();
            // Plays from timeStart up to the record's EndTime.
            _playbackId = Imp.PlayBackByTimeEx(CoupledChannel.CoupledDevice.DeviceConnections.First(),
                                               CoupledChannel.ChannelNumber, timeStart, NetRecordFileInfo.EndTime, hWnd,
                                               _cbDownloadPosCallBack, _cbDownloadDataCallBack);
        }

        public override void StopPlayBack()
        {
            if (_playbackId == 0)
                return;
            // The id is reset under the lock, so a data callback that enters afterwards sees a
            // mismatched id and returns without touching the destroyed handle.
            Imp.StopPlayBack(_playbackId);
            lock (_playLockObject)
            {
                _playbackId = 0;
                FrameInfo frameInfo;
                while (DhStreamAnalyzer.GetMediaFrame(_anaHandle, out frameInfo) != GetMediaFrameResult.GMF_NoAvalilabeData) ;
                DhStreamAnalyzer.ClearBuffer(_anaHandle);
                DhStreamAnalyzer.Destroy(_anaHandle);
                _anaHandle = IntPtr.Zero;
            }
        }

        [Obsolete("Методами SDK не удается определить цену секунды")]
        public override void Seek(uint offsetTime, uint offsetByte)
        {
            Imp.SeekPlayBack(_playbackId, offsetTime, offsetByte);
        }

        /// <summary>
        /// Данный метод постоянно вызывает исключение при обращении к нему. Косяк китайцев, которые признали, что данная функция не поддерживается.
        /// </summary>
        [Obsolete("Данный метод постоянно вызывает исключение при обращении к нему. Косяк китайцев, которые признали, что данная функция не поддерживается.", true)]
        public override void PlayBackControlDirection(bool backwardPlayDirection)
        {
            Imp.PlayBackControlDirection(_playbackId, backwardPlayDirection);
        }

        public override void PausePlayBack(bool pausePlayback)
        {
            Imp.PausePlayBack(_playbackId, pausePlayback);
        }

        public override bool FastPlayBack()
        {
            return Imp.FastPlayBack(_playbackId);
        }

        public override void NormalPlayBack()
        {
            Imp.NormalPlayBack(_playbackId);
        }

        public override void StepPlayBack(bool stop)
        {
            Imp.StepPlayBack(_playbackId, stop);
        }


        protected override void InternalDownloadByTime(DateTime timeStart, DateTime timeEnd, string fileNameToSave)
        {
            // A second request while a download is running returns with no effect until
            // StopDownload resets the id.
            if (_downloadId != 0)
                return;
            // Returns silently when the device has no connections. The cast below requires a
            // DahuaDeviceConnection.
            var drc = CoupledChannel.CoupledDevice.DeviceConnections.FirstOrDefault();
            if (drc == null)
                return;

            if (_cbTimeDownloadPosCallBack == null)
                _cbTimeDownloadPosCallBack = TimeDownloadPosCallBack;
            _downloadId = DhClient.DownloadByTime(((DahuaDeviceConnection)drc).LoginId, CoupledChannel.ChannelNumber,
                                                  (NetTime)timeStart,
                                                  (NetTime)timeEnd, fileNameToSave, _cbTimeDownloadPosCallBack);
        }

        private void TimeDownloadPosCallBack(int playhandle, uint totalsize, uint downloadedsize, int index,
                                             NetRecordFileInfo netrecordfileinfo, IntPtr userdata)
        {
            // Drops the index and file info and reuses the plain progress handler.
            DownloadPosCallBack(playhandle, totalsize, downloadedsize, userdata);
        }

        protected override void DownloadByFile(string fileNameToSave)
        {
            // A file download is a time download over the record's start and end times.
            InternalDownloadByTime(NetRecordFileInfo.StartTime, NetRecordFileInfo.EndTime, fileNameToSave);
        }

        public override void StopDownload()
        {
            if (_downloadId == 0)
                return;
            DhClient.StopDownload(_downloadId);
            // Resetting the id lets the next download start.
            _downloadId = 0;
        }

        public override bool SlowPlayBack()
        {
            return Imp.SlowPlayBack(_playbackId);
        }

        private void DownloadDataCallBack(int playId, uint dataType, IntPtr buffer, uint bufferSize, IntPtr dwUser)
        {
            lock (_playLockObject)
            {
                // Discards data from a playback that is no longer current, for example after a
                // stop or a restart.
                if (playId != _playbackId)
                    return;
            }

            // The raw data event is raised outside the lock, so subscribers do not hold up
            // StopPlayBack. The id is checked again afterwards because playback may have stopped
            // during the event.
            OnNewFrameData(new FrameDataEventArgs(buffer, bufferSize, 0));

            lock (_playLockObject)
            {
                if (playId != _playbackId)
                    return;
                try
                {
                    FrameInfo frameInfo;
                    // Feeds the chunk to the analyzer, then pulls every complete frame it can now
                    // return.
                    DhStreamAnalyzer.InputData(_anaHandle, buffer, (int)bufferSize);
                    FrameInfoEventArgs fia = null;
                    while (DhStreamAnalyzer.GetMediaFrame(_anaHandle, out frameInfo) !=
                           GetMediaFrameResult.GMF_NoAvalilabeData)
                    {
                        if (frameInfo.nType == MediaType.MT_Video)
                        {
                            if (frameInfo.nSubType == FrameSubType.VF_KEYFRAME || frameInfo.nSubType == FrameSubType.VideoIFrame ||
                                frameInfo.nSubType == FrameSubType.VF_I ||
                                frameInfo.nSubType == FrameSubType.VF_P || frameInfo.nSubType == FrameSubType.VF_B)
                            {
                                // Frames with a zero year are skipped, which also avoids DateTime
                                // rejecting year 0. Only video frames of the listed subtypes reach
                                // this check.
                                if (frameInfo.nYear != 0)
                                {
                                    fia = new FrameInfoEventArgs(new DateTime((int) frameInfo.nYear, (int) frameInfo.nMonth,
                                                                         (int) frameInfo.nDay, (int) frameInfo.nHour,
                                                                         (int) frameInfo.nMinute, (int) frameInfo.nSecond,
                                                                         (int) frameInfo.nMSecond));
                                    // Raised once for every qualifying frame, so a single chunk
                                    // can produce several timestamp events.
                                    OnNewFrameInfo(fia);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        private void DownloadPosCallBack(int playHandle, uint totalSize, uint downloadedSize, IntPtr userData)
        {
            // A downloaded size of uint.MaxValue means completion here: the download is stopped
            // and the completed event is raised without a progress update.
            if (downloadedSize == uint.MaxValue)
            {
                StopDownload();
                OnDownloadCompleted();
                return;
            }

            // Percent is computed in ulong: 300 of 1200 gives 25. A zero total throws.
            OnDownloadProgressUpdated(new DownloadProgressUpdatedEventArgs((uint)((ulong)downloadedSize*100/totalSize)));
        }
    }
}
