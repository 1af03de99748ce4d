/*
 * Runs one stream of a Dahua channel through DahuaSdkImplementor. It starts live play, passes each
 * received buffer to the frame and keep-alive events and to every decoder port bound to a window,
 * and records or lists local files. Encoder settings are read from this stream type's slot in the
 * channel config. A setter changes that slot, writes the whole config back, refreshes the cache
 * with a re-read, then reads the property again and throws EntitiesDeviceException if the device
 * did not keep the value. _portDictionary is shared by the bind/unbind methods and the SDK data
 * callback, and StartRecord/StopRecord act on the play session opened by RegisterDataCallBack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.Dahua;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    public sealed class DahuaStream : Stream
    {
        /// <summary>
        /// Handle returned by RealPlayStart. 0 means no session is open, and UnRegisterDataCallBack
        /// resets it to 0 even when stopping throws.
        /// </summary>
        private int _playId;
        /// <summary>
        /// Keeps the delegate given to native code referenced by this object so it is not collected
        /// while the SDK may still call it. It is created once and reused on every re-registration.
        /// </summary>
        private FRealDataCallBack _cbRealDataCallBack;
        /// <summary>
        /// Channel configuration is cached for 1000 (the second constructor argument) so repeated
        /// getters do not each fetch it from the device. SetVideoencOpt puts the config read back
        /// after a write in it, so the setters' checks see the device's values.
        /// </summary>
        private readonly ChannelCfgCache<DhdevChannelCfg> _cfgCache = new ChannelCfgCache<DhdevChannelCfg>(Guid.NewGuid(), 1000);
        /// <summary>
        /// Maps each bound window handle to the decoder port BindHwndToPort returned.
        /// RealDataCallBack feeds every port listed here, and CanUnsignGettingVideoData is true
        /// only when the dictionary is empty.
        /// </summary>
        private readonly Dictionary<IntPtr, int> _portDictionary = new Dictionary<IntPtr, int>();

        public DahuaStream(Channel channel, StreamTypes streamType) : base(channel, streamType)
        {
        }

        /// <summary>
        /// A zero handle is ignored and gets no port. Binding a handle that is already present
        /// makes Dictionary.Add throw.
        /// </summary>
        protected override void BindVideoToHwnd(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
                return;

            var port = Imp.BindHwndToPort(hWnd);
            lock (_portDictionary)
                _portDictionary.Add(hWnd, port);
        }

        /// <summary>
        /// True once no window is bound, meaning no decoder port still depends on the incoming
        /// data.
        /// </summary>
        public override bool CanUnsignGettingVideoData { get { return _portDictionary.Count == 0; } }

        /// <summary>
        /// Both the zero handle and a non-zero handle that was never bound are ignored. For a bound
        /// handle the entry is removed before its port is released.
        /// </summary>
        protected override void UnbindVideoFromHwnd(IntPtr hWnd)
        {
            if (hWnd != IntPtr.Zero && !_portDictionary.ContainsKey(hWnd))
                return;

            if (hWnd != IntPtr.Zero)
            {
                var port = _portDictionary[hWnd];
                lock (_portDictionary)
                    _portDictionary.Remove(hWnd);
                Imp.UnbindHwndFromPort(port);
            }
        }

        /// <summary>
        /// Stops any open session first, so only one play handle is held at a time. It then opens
        /// real play on the selected connection for this channel number and stream type and
        /// attaches the callback.
        /// </summary>
        protected override void RegisterDataCallBack()
        {
            if (_playId > 0)
                UnRegisterDataCallBack();

            _playId = Imp.RealPlayStart(SelectedConnection, CoupledChannel.ChannelNumber, StreamType);
            if (_cbRealDataCallBack == null)
                _cbRealDataCallBack = RealDataCallBack;
            Imp.SetRealDataCallBack(_playId, _cbRealDataCallBack);
        }

        /// <summary>
        /// Detaches the callback before stopping play, so the SDK stops delivering buffers to this
        /// object first. The finally block guarantees _playId returns to 0 even if either call
        /// throws.
        /// </summary>
        protected override void UnRegisterDataCallBack()
        {
            if (_playId == 0)
                return;
            try
            {
                Imp.SetRealDataCallBack(_playId, null);
                Imp.RealPlayStop(_playId);
            }
            finally
            {
                _playId = 0;
            }
        }

        public override int DeviceVendorType { get { return 1; } }

        protected override SdkImplementor Imp
        {
            get { return DahuaSdkImplementor.Instance; }
        }
        /// <summary>
        /// Picks this stream's encoder slot: MainStream uses MainVideoEncOpt[0], and ExtraStream1
        /// to ExtraStream3 use AssiVideoEncOpt[0] to [2]. Any other stream type gets a new default
        /// DhVideoencOpt that is not read from the device.
        /// </summary>
        private DhVideoencOpt GetVideoencOpt()
        {
            try
            {
                var cfg = GetCahedChannelCfg();
                switch (StreamType)
                {
                    case StreamTypes.MainStream:
                        return cfg.MainVideoEncOpt[0];
                    case StreamTypes.ExtraStream1:
                        return cfg.AssiVideoEncOpt[0];
                    case StreamTypes.ExtraStream2:
                        return cfg.AssiVideoEncOpt[1];
                    case StreamTypes.ExtraStream3:
                        return cfg.AssiVideoEncOpt[2];
                    default:
                        return new DhVideoencOpt();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the cached config while the cache yields one. Otherwise it fetches the config
        /// from the channel and stores it, so later getters within the cache lifetime skip the
        /// device.
        /// </summary>
        private DhdevChannelCfg GetCahedChannelCfg()
        {
            var cachedStream = _cfgCache.GetCache();
            DhdevChannelCfg cfg;
            if (cachedStream != null)
                cfg = (DhdevChannelCfg) cachedStream;
            else
            {
                cfg = ((DahuaChannel)CoupledChannel).GetChannelCfg();
                _cfgCache.SetCache(cfg);
            }
            return cfg;
        }

        /// <summary>
        /// Reads the config straight from the device, not from the cache, so the other streams'
        /// slots written back are the device's current values. For a stream type outside the
        /// switch, the config is written back unchanged.
        /// </summary>
        private void SetVideoencOpt(DhVideoencOpt videoencOpt)
        {
            try
            {
                var cfg = ((DahuaChannel)CoupledChannel).GetChannelCfg();
                switch (StreamType)
                {
                    case StreamTypes.MainStream:
                        cfg.MainVideoEncOpt[0] = videoencOpt;
                        break;
                    case StreamTypes.ExtraStream1:
                        cfg.AssiVideoEncOpt[0] = videoencOpt;
                        break;
                    case StreamTypes.ExtraStream2:
                        cfg.AssiVideoEncOpt[1] = videoencOpt;
                        break;
                    case StreamTypes.ExtraStream3:
                        cfg.AssiVideoEncOpt[2] = videoencOpt;
                        break;
                }
                ((DahuaChannel)CoupledChannel).SetChannelCfg(cfg);
                // Re-reads after the write so the cache holds what the device actually kept. The
                // setters' read-back checks go through the getters and therefore compare against
                // this value.
                _cfgCache.SetCache(((DahuaChannel)CoupledChannel).GetChannelCfg());
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override bool AudioIsEnabled 
        {
            // Only a stored byte of 1 reads as enabled; any other value reads as disabled.
            get { return GetVideoencOpt().AudioEnable == 1; }
            set
            {
                var videoencOpt = GetVideoencOpt();
                videoencOpt.AudioEnable = value ? (byte)1 : (byte)0;
                SetVideoencOpt(videoencOpt);
                // This getter call reads the cache that SetVideoencOpt just refreshed, so a device
                // that ignored the change makes the setter throw.
                if (AudioIsEnabled != value)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
            }
        }
        
        /// <summary>
        /// Casts the device's size id to DahuaImageSizes and returns its width and height. For
        /// example, the id for CaptureSize720 gives 1280x720, and an id with no case gives
        /// ImageSize.Invalid.
        /// </summary>
        private ImageSize GetImageSizeById(byte imageSizeId)
        {
            try
            {
                var dahuaImageSize = (DahuaImageSizes) imageSizeId;
                switch (dahuaImageSize)
                {
                    case DahuaImageSizes.CaptureSizeD1: 
                        return new ImageSize(704,576);
                    case DahuaImageSizes.CaptureSizeHd1: 
                        return new ImageSize(352,480);
                    case DahuaImageSizes.CaptureSizeBcif: 
                        return new ImageSize(704,240);
                    case DahuaImageSizes.CaptureSizeCif: 
                        return new ImageSize(352,240);
                    case DahuaImageSizes.CaptureSizeQcif: 
                        return new ImageSize(176,144);
                    case DahuaImageSizes.CaptureSizeVga: 
                        return new ImageSize(640,480);
                    case DahuaImageSizes.CaptureSizeQvga: 
                        return new ImageSize(320,240);
                    case DahuaImageSizes.CaptureSizeSvcd: 
                        return new ImageSize(480,480);
                    case DahuaImageSizes.CaptureSizeQqvga: 
                        return new ImageSize(160,128);
                    case DahuaImageSizes.CaptureSizeSvga: 
                        return new ImageSize(800,592);
                    case DahuaImageSizes.CaptureSizeXvga: 
                        return new ImageSize(1024,768);
                    case DahuaImageSizes.CaptureSizeWxga: 
                        return new ImageSize(1280,800);
                    case DahuaImageSizes.CaptureSizeSxga: 
                        return new ImageSize(1280,1024);
                    case DahuaImageSizes.CaptureSizeWsxga: 
                        return new ImageSize(1600,1024);
                    case DahuaImageSizes.CaptureSizeUxga: 
                        return new ImageSize(1600,1200);
                    case DahuaImageSizes.CaptureSizeWuxga: 
                        return new ImageSize(1920,1200);
                    case DahuaImageSizes.CaptureSizeLtf: 
                        return new ImageSize(240,192);
                    case DahuaImageSizes.CaptureSize720: 
                        return new ImageSize(1280,720);
                    case DahuaImageSizes.CaptureSize1080: 
                        return new ImageSize(1920,1080);
                    case DahuaImageSizes.CaptureSize1_3M: 
                        return new ImageSize(1280,960);
                    case DahuaImageSizes.CaptureSize_2M: 
                        return new ImageSize(1872,1408);
                    case DahuaImageSizes.CaptureSize_5M: 
                        return new ImageSize(3744,1408);
                    case DahuaImageSizes.CaptureSize_3M: 
                        return new ImageSize(2048,1536);
                    case DahuaImageSizes.CaptureSize5_0M:
                        return new ImageSize(2432, 2050);
                    case DahuaImageSizes.CaptureSize1_2M:
                        return new ImageSize(1216, 1024);
                    case DahuaImageSizes.CaptureSize1408X1024:
                        return new ImageSize(1408, 1024);
                    case DahuaImageSizes.CaptureSize_8M:
                        return new ImageSize(3296, 2472);
                    case DahuaImageSizes.CaptureSize2560X1920:
                        return new ImageSize(2560, 1920);
                    case DahuaImageSizes.CaptureSize960H:
                        return new ImageSize(960, 576);
                    case DahuaImageSizes.CaptureSize960X720:
                        return new ImageSize(960, 720);
                    case DahuaImageSizes.CaptureSizeNhd:
                        return new ImageSize(640, 360);
                    case DahuaImageSizes.CaptureSizeQnhd:
                        return new ImageSize(320, 180);
                    case DahuaImageSizes.CaptureSizeQqnhd:
                        return new ImageSize(160, 90);
                    default:
                        return ImageSize.Invalid;
                }
            }
            catch 
            {
                return ImageSize.Invalid; 
            }
        }
        /// <summary>
        /// Reverse lookup: scans ids upward from 0 through GetImageSizeById, so if two ids map to
        /// the same size, the lower id is returned.
        /// </summary>
        private byte GetIdByImageSize(ImageSize imageSize)
        {
            for (byte id = 0; id < 256; id++)
            {
                if (GetImageSizeById(id) == imageSize)
                    return id;
            }
            return 0;
        }
        public override ImageSize ImageSize
        {
            get { return GetImageSizeById(GetVideoencOpt().ImageSize); }
            set
            {
                // Checked first, so only sizes reported by the device's capability mask for this
                // stream reach the reverse lookup.
                if (!SupportedImageSizes.Contains(value))
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}, т.к. он не является допустимым значением",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
                var videoencOpt = GetVideoencOpt();
                videoencOpt.ImageSize = GetIdByImageSize(value);
                SetVideoencOpt(videoencOpt);
                if (ImageSize != value)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
            }
        }
    

        private DhDspEncodecap GetDspEncodeCap()
        {
            try
            {
                return ((DahuaDevice)CoupledChannel.CoupledDevice).SystemAttrCfg.DspEncodeCap;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Bit i of this stream's capability mask means size id i is offered. For example, mask 5
        /// (bits 0 and 2) yields the sizes for ids 0 and 2. MainStream and ExtraStream1 to
        /// ExtraStream3 use different masks, and any other stream type gets an empty list.
        /// </summary>
        public override IEnumerable<ImageSize> SupportedImageSizes
        {
            get
            {
                var result = new List<ImageSize>();
                SupportedImageSizes imageSizes;
                switch (StreamType)
                {
                    case StreamTypes.MainStream:
                        imageSizes = GetDspEncodeCap().ImageSizeMask;
                        break;
                    case StreamTypes.ExtraStream1:
                        imageSizes = GetDspEncodeCap().ImageSizeMaskAssi[0];
                        break;
                    case StreamTypes.ExtraStream2:
                        imageSizes = GetDspEncodeCap().ImageSizeMaskAssi[1];
                        break;
                    case StreamTypes.ExtraStream3:
                        imageSizes = GetDspEncodeCap().ImageSizeMaskAssi[2];
                        break;
                    default:
                        return result;
                }
                for (var i = 0; i < 32; i++)
                {
                    var flag = 1 << i;
                    if ((((UInt32)imageSizes & flag)) == flag)
                        result.Add(GetImageSizeById((byte)i));
                }
                return result;
            }
        }

        public override MarshalEncodeModes EncodeMode 
        {
            // The raw EncodeMode byte is cast to the enum without checking that it names a defined
            // member.
            get { return (MarshalEncodeModes)GetVideoencOpt().EncodeMode; }
            set
            {
                // Validation uses the same capability mask as SupportedEncodeModes, so only modes
                // the device reports can be written.
                if (!SupportedEncodeModes.Contains(value))
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}, т.к. он не является допустимым значением",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
                var videoencOpt = GetVideoencOpt();
                videoencOpt.EncodeMode = (byte)value;
                SetVideoencOpt(videoencOpt);
                if (EncodeMode != value)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
            }
        }

        public override AudioEncodeModes AudioEncodeMode
        {
            get { return (AudioEncodeModes)GetVideoencOpt().FormatTag; }
            set
            {
                var isOk = false;
                // Accepts the value when its byte form equals the byte form of any defined
                // AudioEncodeModes member. The comparison is on bytes because FormatTag is stored
                // as a byte.
                foreach (var mode in Enum.GetValues(typeof(AudioEncodeModes)))
                {
                    if ((byte) value == (byte) (AudioEncodeModes) mode)
                    {
                        isOk = true;
                    }
                }
                if (!isOk)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}, т.к. он не является допустимым значением",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
                var videoencOpt = GetVideoencOpt();
                videoencOpt.FormatTag = (byte) value;
                SetVideoencOpt(videoencOpt);
                if (AudioEncodeMode != value)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
            }
        }

        public override IEnumerable<MarshalEncodeModes> SupportedEncodeModes
        {
            get
            {
                var result = new List<MarshalEncodeModes>();
                // Unlike image sizes, one encode-mode mask serves all stream types. Bit i maps to
                // MarshalEncodeModes value i; for example, mask 10 (bits 1 and 3) yields modes 1
                // and 3.
                var encodeModes = GetDspEncodeCap().EncodeModeMask;
                for (var i = 0; i < 32; i++)
                {
                    var flag = 1 << i;
                    if ((((Int32) encodeModes & flag)) == flag)
                        result.Add((MarshalEncodeModes) i);
                }
                return result;
            }
        }

        public override int BitRate 
        {
            // LimitStream is a ushort, so the getter returns 0 to 65535.
            get { return GetVideoencOpt().LimitStream; }
            set
            {
                var videoencOpt = GetVideoencOpt();
                // The cast keeps only the low 16 bits. For example, 70000 is stored as 4464 (70000
                // - 65536), so the read-back differs and the setter throws.
                videoencOpt.LimitStream = (ushort)value;
                SetVideoencOpt(videoencOpt);
                if (BitRate != value)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
            }
        }

        public override byte FrameRate 
        {
            get { return GetVideoencOpt().FramesPerSec; }
            set
            {
                // Only 1 to 25 frames per second are accepted before anything is written.
                if (value < 1 || value > 25)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}, т.к. он не является допустимым значением",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
                var videoencOpt = GetVideoencOpt();
                videoencOpt.FramesPerSec = value;
                SetVideoencOpt(videoencOpt);
                if (FrameRate != value)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
            }
        }

        public override byte KeyFrameInterval 
        {
            get { return GetVideoencOpt().IframeInterval; }
            set
            {
                // The lower bound is the frame rate currently in the device config, and the upper
                // bound is 150. For example, with FrameRate 25 only 25 to 150 pass, so an interval
                // of 20 is rejected until the frame rate has been lowered.
                if (value < FrameRate || value > 150)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}, т.к. он не является допустимым значением",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
                var videoencOpt = GetVideoencOpt();
                videoencOpt.IframeInterval = value;
                SetVideoencOpt(videoencOpt);
                if (KeyFrameInterval != value)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
            }
        }

        public override BitRateTypes BitRateType 
        {
            // The raw BitRateControl byte is cast to BitRateTypes without range checking.
            get { return (BitRateTypes)GetVideoencOpt().BitRateControl; }
            set
            {
                var videoencOpt = GetVideoencOpt();
                videoencOpt.BitRateControl = (byte)value;
                SetVideoencOpt(videoencOpt);
                if (BitRateType != value)
                    throw new EntitiesDeviceException(
                        string.Format("Не удалось задать параметр {0}",
                            MethodInfo.GetCurrentMethod().Name),
                        CoupledChannel.CoupledDevice.IP,
                        CoupledChannel.CoupledDevice.Port);
            }
        }

        /// <summary>
        /// ! Данный метод может только "заморозить" текущую картинку, но при повторном вызове ничего не происходит
        /// </summary>
        [Obsolete("Данный метод может только \"заморозить\" текущую картинку, но при повторном вызове ничего не происходит")]
        public override void RealPlayPause(bool pause)
        {
            // Acts only on decoder ports bound through BindVideoToHwnd; with no bound window
            // nothing is called.
            foreach (var key in _portDictionary)
            {
                Imp.RealPlayPause(key.Value, true);
            }
        }

        public override void StartRecord ()
        {
            // The SDK writes the session identified by _playId to NewFileName, so a live session
            // opened by RegisterDataCallBack is needed for anything to be recorded.
            base.StartRecord();
            Imp.StartRecord(_playId, NewFileName);
        }

        public override void StopRecord()
        {
            // The SDK recording stops before the base class runs its own stop steps, the reverse
            // of the order in StartRecord.
            Imp.StopRecord(_playId);
            base.StopRecord();
        }

        public override List<FilePlayer> QueryRecordFiles(DateTime timeStart, DateTime timeEnd)
        {
            // Matches files in RecordDirectory whose names contain "_Str" followed by the numeric
            // StreamType value, written in decimal.
            var filesAll = Directory.GetFiles(RecordDirectory, string.Format("*_Str{0:D}*", (int)StreamType));
            // Opens each file as a DahuaFilePlayer to read its start and length. A file is kept
            // when it ends after timeStart and starts before timeEnd; for example, a 30-minute
            // file starting 10:00 overlaps a 10:20-11:00 window because 10:30 > 10:20 and 10:00 <
            // 11:00.
            var files = from fileName in filesAll
                        select new { fileName, fp = new DahuaFilePlayer(fileName) } into e
                        where e.fp.StartTime + e.fp.FileTimeSpan > timeStart
                           && e.fp.StartTime < timeEnd
                        select e.fp;
            return files.ToList<FilePlayer>();
        }

        /// <summary>
        /// Called through _cbRealDataCallBack for every buffer the SDK delivers for this play
        /// session; playId, dataType and dwUser are not examined. The same buffer pointer and size
        /// go to the frame event, the keep-alive event and each bound port, in that order.
        /// </summary>
        private void RealDataCallBack(int playId, uint dataType, IntPtr buffer, uint bufferSize, IntPtr dwUser)
        {
            //пока тянем первый кадр(попробойем сигнал видео) с железки в любом случае
            //нам нужен videoFrame по событию NewFrameData
            //у самой железки - могут быть еще видео сигналы
            OnNewFrameData(new FrameDataEventArgs(buffer, bufferSize, 0));
            //выше мы дернули первый кадр, чтоб форма знала, что видео-сигнал есть, и показала нам картинку
            //тут - kepliveDta
            OnKeepAliveData();
            //это если мы заюзали bindhwnd
            lock (_portDictionary)
            {
                // Iterated under the same lock the bind/unbind methods use when adding or removing
                // entries, so the dictionary is not changed by them mid-loop.
                foreach (var key in _portDictionary)
                {
                    Imp.InputData(key.Value, buffer, bufferSize);
                }
            }
        }
    }
}
