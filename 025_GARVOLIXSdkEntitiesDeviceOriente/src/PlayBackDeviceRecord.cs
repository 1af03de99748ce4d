using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// A record kept on the device (one file of its archive), played back or downloaded through
    /// the vendor SDK. Frames, frame times and download progress reach the caller as events.
    /// </summary>
    [Serializable]
    public abstract class PlayBackDeviceRecord
    {
        private readonly IMarshalNetRecordFileInfo _netRecordFileInfo;
        [NonSerialized]
        private readonly Channel _coupledChannel;

        protected PlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo, Channel coupledChannel)
        {
            _netRecordFileInfo = netRecordFileInfo;
            _coupledChannel = coupledChannel;
        }

        #region Events

        [field: NonSerialized]
        public event EventHandler<FrameDataEventArgs> NewFrameData;

        [field: NonSerialized]
        public event EventHandler<FrameInfoEventArgs> NewFrameInfo;

        [field: NonSerialized]
        public event EventHandler<DownloadProgressUpdatedEventArgs> DownloadProgressUpdated;

        [field: NonSerialized]
        public event EventHandler DownloadCompleted;

        protected virtual void OnNewFrameData(FrameDataEventArgs e)
        {
            var handler = NewFrameData;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnNewFrameInfo(FrameInfoEventArgs e)
        {
            var handler = NewFrameInfo;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnDownloadProgressUpdated(DownloadProgressUpdatedEventArgs e)
        {
            var handler = DownloadProgressUpdated;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnDownloadCompleted()
        {
            var handler = DownloadCompleted;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion

        #region Properties

        protected abstract SdkImplementor Imp { get; }

        /// <summary>
        /// Vendor id of the record, as in DeviceManager (Dahua 1, Hik 2, XM 4); the player picks
        /// its decoder by it.
        /// </summary>
        public abstract int DeviceVendorType { get; }

        public IMarshalNetRecordFileInfo NetRecordFileInfo
        {
            get { return _netRecordFileInfo; }
        }

        public Channel CoupledChannel
        {
            get { return _coupledChannel; }
        }

        #endregion

        #region Playback

        // What every vendor's record can do is abstract; the rest is virtual and reported as not
        // supported unless the vendor's record overrides it.

        public abstract void StartPlaybackByFile(IntPtr hWnd);

        public abstract void StartPlaybackByTime(IntPtr hWnd, DateTime timeStart);

        public abstract void StopPlayBack();

        public virtual void Seek(uint offsetTime, uint offsetByte)
        {
            throw NotSupported("Seek");
        }

        public virtual void PlayBackControlDirection(bool backwardPlayDirection)
        {
            throw NotSupported("PlayBackControlDirection");
        }

        public abstract void PausePlayBack(bool pausePlayback);

        public abstract bool FastPlayBack();

        public abstract bool SlowPlayBack();

        public virtual void NormalPlayBack()
        {
            throw NotSupported("NormalPlayBack");
        }

        public virtual void StepPlayBack(bool stop)
        {
            throw NotSupported("StepPlayBack");
        }

        private NotSupportedException NotSupported(string operation)
        {
            return new NotSupportedException(string.Format("{0}: операция {1} не поддерживается для записей этого производителя",
                                                            GetType().Name, operation));
        }

        #endregion

        #region Download

        /// <summary>
        /// Downloads the part of the record between the two times; times outside the record are
        /// brought to its start and end.
        /// </summary>
        public void DownloadByTime(DateTime timeStart, DateTime timeEnd, string fileNameToSave)
        {
            var start = timeStart < NetRecordFileInfo.StartTime ? NetRecordFileInfo.StartTime : timeStart;
            var end = timeEnd > NetRecordFileInfo.EndTime ? NetRecordFileInfo.EndTime : timeEnd;
            InternalDownloadByTime(start, end, fileNameToSave);
        }

        /// <summary>
        /// Downloads the whole record.
        /// </summary>
        public void Download(string fileNameToSave)
        {
            DownloadByFile(fileNameToSave);
        }

        protected abstract void InternalDownloadByTime(DateTime timeStart, DateTime timeEnd, string fileNameToSave);

        protected abstract void DownloadByFile(string fileNameToSave);

        public abstract void StopDownload();

        #endregion
    }
}
