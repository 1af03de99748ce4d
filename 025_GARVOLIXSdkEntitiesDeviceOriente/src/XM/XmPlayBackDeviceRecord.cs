/*
 * Plays back and downloads the recordings of one Xm channel through XmSdkImplementor. A playback
 * id and a download id track the running SDK sessions; zero in either means none, and most control
 * methods do nothing on zero. Both sessions report through the same two callbacks, which turn SDK
 * packets into frame events and SDK positions into progress and completion events. Time-based
 * downloads are written to a temporary location and moved to the final path when the SDK reports
 * completion.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.XM;
using GARVOLIX.SdkEntities.DeviceOriented.XM;
using System.IO;
#pragma warning restore 1591
namespace GARVOLIX.SdkEntities.DeviceOriented.XM
{
    internal class XmPlayBackDeviceRecord : PlayBackDeviceRecord
    {
        private int _playbackId; // id или хендл проигрывания(для работы с SDK XM)
        private int _downloadId;   // id закачки файла
        private bool _isPlaying;
        /// <summary>
        /// The delegates passed to the SDK are held in fields so they stay reachable while native
        /// code may still call them.
        /// </summary>
        private fDownLoadPosCallBack _cbDownloadPosCallBack;
        private fRealDataCallBack_V2 _realDataCallBackV2;
        private string _filePath;
        /// <summary>
        /// Static, so every instance shares this lock.
        /// </summary>
        private static readonly object _playLockObject = new object();

        public XmPlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo, Channel coupledChannel)
            : base(netRecordFileInfo, coupledChannel)
        {
            InitCallBacks();
        }
        protected override SdkImplementor Imp
        {
            get { return XmSdkImplementor.Instance; }
        }
        /// <summary>
        /// Same value as DeviceManager.XmId.
        /// </summary>
        public override int DeviceVendorType
        {
            get { return 4; }
        }

        public override void StartPlaybackByFile(IntPtr hWnd)
        {
            // Starting again stops the running playback first, so a new start replaces the old
            // session.
            if (_playbackId != 0)
            {
                StopPlayBack();
            }
            // hWnd is not passed on. The SDK receives IntPtr.Zero, and frames arrive through
            // RealDataCallBackV2 instead.
            _playbackId = Imp.PlaybackByRecordFile(CoupledChannel.CoupledDevice.DeviceConnections.First(), CoupledChannel, NetRecordFileInfo, IntPtr.Zero, _cbDownloadPosCallBack, _realDataCallBackV2);
            _isPlaying = true;
        }
        public override void StartPlaybackByTime(IntPtr hWnd, DateTime timeStart)
        {
            if (_playbackId != 0)
            {
                StopPlayBack();
            }
            _playbackId = Imp.PlayBackByTimeEx(CoupledChannel.CoupledDevice.DeviceConnections.First(), CoupledChannel.ChannelNumber, timeStart, NetRecordFileInfo.EndTime, IntPtr.Zero, _cbDownloadPosCallBack, _realDataCallBackV2);
            _isPlaying = true;
        }
        private void InitCallBacks()
        {
            if (_realDataCallBackV2 == null)
            {
                _realDataCallBackV2 = RealDataCallBackV2;
            }

            if (_cbDownloadPosCallBack == null)
            {
                _cbDownloadPosCallBack = DownloadPosCallBack;
            }
        }

        private bool RealDataCallBackV2(int realHandle, IntPtr buffer, uint user)
        {
            // Packets for any other handle return false without raising an event.
            if (realHandle != _playbackId)
            {
                return false;
            }
            var frameDataEx = (PacketInfoEx)Marshal.PtrToStructure(buffer, typeof(PacketInfoEx));
            // Empty packets raise no frame event.
            if (frameDataEx.dwPacketSize > 0)
            {
                OnNewFrameData(new FrameDataEventArgs(frameDataEx.pPacketBuffer, frameDataEx.dwPacketSize, 0));
            }
            return true;
        }


        private void DownloadPosCallBack(int playHandle, int totalSize, int downloadSize, int user)
        {
            // While playing, only this instance's playback or download handle gets through. When
            // not playing, any handle is accepted.
            if (_isPlaying && playHandle != _playbackId && playHandle != _downloadId)
            {
                return;
            }
            if (totalSize == 0 || downloadSize == 0)
            {
                return;
            }
            // -1 marks a finished download: the file is moved into place, completion is raised,
            // and then the download id is released.
            if (downloadSize == -1)
            {
                GetFile();
                OnDownloadCompleted();
                StopDownload();
                return;
            }
            // Example: 512 of 2048 gives 25. The product is computed as long to avoid overflow.
            var pos = (Int32)((long)downloadSize * 100 / totalSize);

            // Some Xm release hasn't downloadSize

            if (pos > 100)
            {
                // Example: a raw value of 51200 becomes 50.
                pos =pos /1024;
            }
            OnDownloadProgressUpdated(new DownloadProgressUpdatedEventArgs((uint)pos));
        }

        private void GetFile()
        {
            // Time downloads target fileNameToSave plus ".tmp", which is handled here as a
            // directory. Nothing happens if that directory does not exist or holds no file.
            if (!Directory.Exists(_filePath + ".tmp"))
            {
                return;
            }
            var fileInTmp = Directory.GetFiles(_filePath + ".tmp").FirstOrDefault();
            if (fileInTmp == null)
            {
                return;
            }
            // Any file already at the final path is deleted first, because File.Move does not
            // overwrite.
            if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
            File.Move(fileInTmp, _filePath);
            // The temporary directory and anything left in it are removed.
            Directory.Delete(_filePath + ".tmp", true);
        }

        public override void StopPlayBack()
        {
            if (_playbackId == 0)
            {
                return;
            }
            // The SDK stop runs outside the lock; only the field reset is locked.
            Imp.StopPlayBack(_playbackId);
            lock (_playLockObject)
            {
                _playbackId = 0;
                _isPlaying = false;
            }
        }
        public override void Seek(uint offsetTime, uint offsetByte)
        {
            if (_playbackId == 0)
            {
                return;
            }
            Imp.SeekPlayBack(_playbackId, offsetTime, offsetByte);
        }
        public override void PlayBackControlDirection(bool backwardPlayDirection)
        {
            if (_playbackId==0)
            {
                return;
            }
            Imp.PlayBackControlDirection(_playbackId,backwardPlayDirection);
        }
        public override void PausePlayBack(bool pausePlayback)
        {
            if (_playbackId==0)
            {
                return;
            }
            Imp.PausePlayBack(_playbackId, pausePlayback);
        }
        public override bool FastPlayBack()
        {
            // Returns false without an SDK call when no playback is running.
            return _playbackId != 0 && Imp.FastPlayBack(_playbackId);
        }
        public override bool SlowPlayBack()
        {
            return _playbackId != 0 && Imp.SlowPlayBack(_playbackId);
        }
        public override void NormalPlayBack()
        {
            if (_playbackId == 0)
            {
                return;
            }
            Imp.NormalPlayBack(_playbackId);
        }
        public override void StepPlayBack(bool stop)
        {
            if (_playbackId == 0)
            {
                return;
            }
            Imp.StepPlayBack(_playbackId, stop);
        }
        protected override void InternalDownloadByTime(DateTime timeStart, DateTime timeEnd, string fileNameToSave)
        {
            // A download already in progress makes a new request do nothing.
            if (_downloadId != 0)
            {
                return;
            }
            // Only time downloads set _filePath; DownloadByFile writes straight to the given name.
            _filePath = fileNameToSave;
            _downloadId = Imp.DownloadByTime(CoupledChannel.CoupledDevice.DeviceConnections.First(), CoupledChannel.ChannelNumber, timeStart, timeEnd, fileNameToSave + ".tmp", _cbDownloadPosCallBack);
            // A negative position right after starting is treated as a failed start, and the
            // download id is released.
            int position = ((XmSdkImplementor)Imp).GetDownloadPosition(_downloadId);
            if (position < 0)
            {
                StopDownload();
            }
        }
        protected override void DownloadByFile(string fileNameToSave)
        {
            if (_downloadId != 0)
            {
                return;
            }
            _downloadId = ((XmSdkImplementor)Imp).DownloadByFileName(CoupledChannel.CoupledDevice.DeviceConnections.First(), CoupledChannel, NetRecordFileInfo, fileNameToSave, _cbDownloadPosCallBack);
        }
        public override void StopDownload()
        {
            if (_downloadId == 0)
            {
                return;
            }
            ((XmSdkImplementor)Imp).StopDownload(_downloadId);
            // Zeroed after the SDK stop so that a new download can start.
            _downloadId = 0;
        }
    }
}
