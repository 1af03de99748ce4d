using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
{
    /// <summary>
    /// XM live stream. The video comes only through the SDK's real data callback (the SDK is given
    /// no window). The encoding settings are read from the configuration and abilities the device
    /// loaded at login: the main stream uses the first main format, extra stream 1 the first extra
    /// format. This implementor does not write XM encoding settings.
    /// </summary>
    internal sealed class XmStream : Stream
    {
        private int _playId;
        private fRealDataCallBack _cbRealDataCallBack;

        public XmStream(Channel channel, StreamTypes streamType)
            : base(channel, streamType)
        {
        }

        protected override SdkImplementor Imp
        {
            get { return XmSdkImplementor.Instance; }
        }

        public override int DeviceVendorType
        {
            // Matches XmId in DeviceManager.
            get { return 4; }
        }

        #region Encoding settings

        private bool IsExtraStream
        {
            get { return StreamType == StreamTypes.ExtraStream1; }
        }

        private SdkMediaFormat MediaFormat
        {
            get
            {
                var encode = ((XmChannel)CoupledChannel).GetChannelEncode();
                var formats = IsExtraStream ? encode.dstExtraFmt : encode.dstMainFmt;
                return formats == null ? new SdkMediaFormat() : formats[0];
            }
        }

        private static NotSupportedException SettingNotWritable(string setting)
        {
            return new NotSupportedException(string.Format("Параметр {0} потока XM не задается", setting));
        }

        public override bool AudioIsEnabled
        {
            get { return MediaFormat.bAudioEnable != 0; }
            set { throw SettingNotWritable("AudioIsEnabled"); }
        }

        public override ImageSize ImageSize
        {
            get { return GetImageSize(MediaFormat.vfFormat.iResolution); }
            set { throw SettingNotWritable("ImageSize"); }
        }

        /// <summary>
        /// The device's ability holds, per channel, a bit for each resolution the stream takes
        /// (bit n is SdkCaptureSizeT n); the main and the extra stream have separate masks.
        /// </summary>
        public override IEnumerable<ImageSize> SupportedImageSizes
        {
            get
            {
                var ability = ((XmDevice)CoupledChannel.CoupledDevice).EncodeAbility;
                var masks = IsExtraStream ? ability.ExImageSizePerChannel : ability.ImageSizePerChannel;
                if (masks == null || CoupledChannel.ChannelNumber >= masks.Length)
                    return new List<ImageSize>();
                var mask = masks[CoupledChannel.ChannelNumber];
                return Enumerable.Range(0, 32)
                                 .Where(bit => (mask & (1u << bit)) != 0)
                                 .Select(bit => GetImageSize((SdkCaptureSizeT)bit))
                                 .Where(size => size != ImageSize.Invalid)
                                 .ToList();
            }
        }

        /// <summary>
        /// The SDK's compression codes are those of MarshalEncodeModes (DIVX MPEG4 = 0 ... H.265 = 8).
        /// </summary>
        public override MarshalEncodeModes EncodeMode
        {
            get { return (MarshalEncodeModes)MediaFormat.vfFormat.iCompression; }
            set { throw SettingNotWritable("EncodeMode"); }
        }

        /// <summary>
        /// The XM audio format carries no codec, so the codec stays unknown.
        /// </summary>
        public override AudioEncodeModes AudioEncodeMode
        {
            get { return AudioEncodeModes.Unknown; }
            set { throw SettingNotWritable("AudioEncodeMode"); }
        }

        /// <summary>
        /// The stream's ability gives a bit per compression it takes (bit n is SdkCaptureCompT n).
        /// </summary>
        public override IEnumerable<MarshalEncodeModes> SupportedEncodeModes
        {
            get
            {
                var encodeInfos = ((XmDevice)CoupledChannel.CoupledDevice).EncodeAbility.vEncodeInfo;
                var index = IsExtraStream ? 1 : 0;
                if (encodeInfos == null || index >= encodeInfos.Length)
                    return new List<MarshalEncodeModes>();
                var mask = (uint)encodeInfos[index].uiCompression;
                return Enumerable.Range(0, (int)SdkCaptureCompT.SDK_CAPTURE_COMP_NR)
                                 .Where(bit => (mask & (1u << bit)) != 0)
                                 .Select(bit => (MarshalEncodeModes)bit)
                                 .ToList();
            }
        }

        public override int BitRate
        {
            get { return MediaFormat.vfFormat.nBitRate; }
            set { throw SettingNotWritable("BitRate"); }
        }

        public override byte FrameRate
        {
            get { return (byte)MediaFormat.vfFormat.nFPS; }
            set { throw SettingNotWritable("FrameRate"); }
        }

        public override byte KeyFrameInterval
        {
            get { return (byte)MediaFormat.vfFormat.iGOP; }
            set { throw SettingNotWritable("KeyFrameInterval"); }
        }

        /// <summary>
        /// Constant (0) and variable (1) rate control keep their codes.
        /// </summary>
        public override BitRateTypes BitRateType
        {
            get { return (BitRateTypes)MediaFormat.vfFormat.iBitRateControl; }
            set { throw SettingNotWritable("BitRateType"); }
        }

        /// <summary>
        /// PAL sizes of the SDK's resolution codes; a code without a known size is Invalid.
        /// </summary>
        private static ImageSize GetImageSize(SdkCaptureSizeT captureSize)
        {
            switch (captureSize)
            {
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_D1:
                    return new ImageSize(704, 576);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_HD1:
                    return new ImageSize(352, 576);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_BCIF:
                    return new ImageSize(704, 288);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_CIF:
                    return new ImageSize(352, 288);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_QCIF:
                    return new ImageSize(176, 144);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_VGA:
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_ND1:
                    return new ImageSize(640, 480);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_QVGA:
                    return new ImageSize(320, 240);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_SVCD:
                    return new ImageSize(480, 480);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_QQVGA:
                    return new ImageSize(160, 128);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_650TVL:
                    return new ImageSize(976, 582);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_720P:
                    return new ImageSize(1280, 720);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_1_3M:
                    return new ImageSize(1280, 960);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_UXGA:
                    return new ImageSize(1600, 1200);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_1080P:
                    return new ImageSize(1920, 1080);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_WUXGA:
                    return new ImageSize(1920, 1200);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_2_5M:
                    return new ImageSize(1872, 1408);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_3M:
                    return new ImageSize(2048, 1536);
                case SdkCaptureSizeT.SDK_CAPTURE_SIZE_5M:
                    return new ImageSize(2592, 2048);
                default:
                    return ImageSize.Invalid;
            }
        }

        #endregion

        #region Video data

        protected override void RegisterDataCallBack()
        {
            // A running session is stopped first, so a second register leaves no orphaned play.
            if (_playId != 0)
                UnRegisterDataCallBack();

            _playId = Imp.RealPlayStart(SelectedConnection, CoupledChannel.ChannelNumber, StreamType);
            if (_cbRealDataCallBack == null)
                _cbRealDataCallBack = RealDataCallBack;
            Imp.SetRealDataCallBack(_playId, _cbRealDataCallBack);
        }

        protected override void UnRegisterDataCallBack()
        {
            if (_playId == 0)
                return;
            try
            {
                ((XmSdkImplementor)Imp).DelRealDataCallBack(_playId, _cbRealDataCallBack);
                Imp.RealPlayStop(_playId);
            }
            finally
            {
                _playId = 0;
            }
        }

        private bool RealDataCallBack(int realHandle, int dataType, IntPtr buffer, int bufferSize, int user)
        {
            // Data of a session already stopped is dropped.
            if (realHandle != _playId)
                return false;
            OnNewFrameData(new FrameDataEventArgs(buffer, (uint)bufferSize, (uint)dataType));
            OnKeepAliveData();
            return true;
        }

        /// <summary>
        /// No window is ever bound (the SDK gets none), so data delivery can always be stopped.
        /// </summary>
        public override bool CanUnsignGettingVideoData
        {
            get { return true; }
        }

        protected override void BindVideoToHwnd(IntPtr hWnd)
        {
            throw new NotSupportedException("Поток XM не выводится в окно: видео передается только через NewFrameData");
        }

        protected override void UnbindVideoFromHwnd(IntPtr hWnd)
        {
            throw new NotSupportedException("Поток XM не выводится в окно: видео передается только через NewFrameData");
        }

        [Obsolete("Данный метод может только \"заморозить\" текущую картинку, но при повторном вызове ничего не происходит")]
        public override void RealPlayPause(bool pause)
        {
            throw new NotSupportedException("Поток XM не выводится в окно, приостанавливать нечего");
        }

        /// <summary>
        /// Local record files are written only by streams whose SDK saves live data to disk; an
        /// XM stream saves none, so there are no local files of it to list.
        /// </summary>
        public override List<FilePlayer> QueryRecordFiles(DateTime timeStart, DateTime timeEnd)
        {
            return new List<FilePlayer>();
        }

        #endregion
    }
}
