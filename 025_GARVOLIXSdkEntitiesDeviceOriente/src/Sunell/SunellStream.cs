/*
 * Represents one Sunell video stream of a channel, reading its parameters from the device and
 * delivering live frames. Settings come from GetAllAvStreamParam on the first online connection
 * and are kept in a per-instance ChannelCfgCache, from which the entry for this stream type is
 * chosen. ImageSize, FrameRate, EncodeMode and the stream id all read that entry.
 * RegisterDataCallBack hands RealDataCb to the implementor, which opens the native stream, and
 * every frame is then raised as frame data plus a keep-alive.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper.Sunell;
using System.Collections.Generic;
using System.Linq;


namespace GARVOLIX.SdkEntities.DeviceOriented.Sunell
{
    public sealed class SunellStream : Stream
    {
        /// <summary>
        /// Held in a field so the delegate passed to native code stays reachable; it is created
        /// once and reused on each re-registration.
        /// </summary>
        private FAvData _cvFAvData;
        private readonly uint _streamId;

        public SunellStream(Channel channel, StreamTypes streamType)
            : base(channel, streamType)
        {
            // Read in the constructor, so creating a stream needs an online connection (First
            // throws InvalidOperationException otherwise). It also fixes the stream id used by
            // every later RegisterDataCallBack.
            _streamId = (uint)GetStreamSettings().nStreamId;
        }
        
        protected override SdkImplementor Imp { get { return SunellSdkImplementor.Instance; } }
        
        /// <summary>
        /// Created per instance with a new Guid; GetStreamSettings reads it first and fills it from
        /// the device whenever it returns null.
        /// </summary>
        private readonly ChannelCfgCache<AllAvStreamParam> _allAvStreamParamsCache 
            = new ChannelCfgCache<AllAvStreamParam>(Guid.NewGuid(), 1000);

        /// <summary>
        /// Maps stream type to array index: MainStream gives 0 and ExtraStream1 to 3 give 1 to 3,
        /// so ExtraStream2 reads AvStreamParams[2]. Any other type gets a new, default
        /// AvStreamParam.
        /// </summary>
        private AvStreamParam GetStreamSettings()
        {
            try
            {
                AllAvStreamParam allAvStreamParamTmp;
                var cache = _allAvStreamParamsCache.GetCache();
                if (cache != null)
                    allAvStreamParamTmp = (AllAvStreamParam)cache;
                else
                {
                    allAvStreamParamTmp =
                    ((SunellSdkImplementor)Imp).GetAllAvStreamParam(
                        CoupledChannel.CoupledDevice.DeviceConnections.First(
                            connection => connection.IsOnline));
                    _allAvStreamParamsCache.SetCache(allAvStreamParamTmp);
                }
                switch (StreamType)
                {
                    case StreamTypes.MainStream:
                        return allAvStreamParamTmp.AvStreamParams[0];
                    case StreamTypes.ExtraStream1:
                        return allAvStreamParamTmp.AvStreamParams[1];
                    case StreamTypes.ExtraStream2:
                        return allAvStreamParamTmp.AvStreamParams[2];
                    case StreamTypes.ExtraStream3:
                        return allAvStreamParamTmp.AvStreamParams[3];
                    default:
                        return new AvStreamParam();
                }
            }
            catch
            {
                throw;
            }
        }

        #region Implementation of IDevice

        public override bool AudioIsEnabled { get; set; }

        #endregion

        #region Implementation of IStream

        public override ImageSize ImageSize
        {
            get
            {
                // Width and height come from the cached entry for this stream type.
                var avStreamParam = GetStreamSettings();
                return new ImageSize(avStreamParam.nVideoWidth, avStreamParam.nVideoHeight);
            }
            set { throw new NotImplementedException(); }
        }

        public override IEnumerable<ImageSize> SupportedImageSizes
        {
            get { throw new NotImplementedException(); }
        }

        public override IEnumerable<MarshalEncodeModes> SupportedEncodeModes
        {
            get { throw new NotImplementedException(); }
        }

        public override int BitRate { get; set; }

        public override byte FrameRate
        {
            // Narrowed to byte, so a reported rate of 256 would read as 0.
            get { return (byte)GetStreamSettings().nFrameRate; }
            set { throw new NotImplementedException(); }
        }

        public override byte KeyFrameInterval { get; set; }

        
        public override BitRateTypes BitRateType { get; set; }

        #endregion

        protected override void BindVideoToHwnd(IntPtr hWnd)
        {
            throw new NotImplementedException();
        }

        public override bool CanUnsignGettingVideoData { get { throw new NotImplementedException(); } }

        protected override void UnbindVideoFromHwnd(IntPtr hWnd)
        {
            throw new NotImplementedException();
        }

        protected override void RegisterDataCallBack()
        {
            // The delegate is created only once, so the same instance stays registered across
            // repeated calls.
            if (_cvFAvData == null)
                _cvFAvData = RealDataCb;
            ((SunellSdkImplementor)Imp).SetRealDataCallBack(SelectedConnection, _cvFAvData, _streamId);
        }

        /// <summary>
        /// Passes the NHandle of SelectedConnection, the same handle SetRealDataCallBack opened the
        /// stream on.
        /// </summary>
        protected override void UnRegisterDataCallBack()
        {
            ((SunellSdkImplementor)Imp).StopRealDataCallBack(((SunellDeviceConnection)SelectedConnection).NHandle);
        }

        public override int DeviceVendorType { get { return 3; } }

        [Obsolete("Данный метод может только \"заморозить\" текущую картинку, но при повторном вызове ничего не происходит")]
        public override void RealPlayPause(bool pause)
        {
            throw new NotImplementedException();
        }

        public override AudioEncodeModes AudioEncodeMode { get; set; }

        public override MarshalEncodeModes EncodeMode
        {
            get
            {
                AvStreamParam streamSettings = GetStreamSettings();
                // MPEG-4 and H.264 encoder types map directly; every other encoder type is
                // reported as Mjpg.
                switch (streamSettings.nVideoEncoderType)
                {
                    case SunellEncoderType.EmCbrpMpeg4:
                        return MarshalEncodeModes.DivxMpeg4;
                    case SunellEncoderType.EmHhmH264:
                        return MarshalEncodeModes.H264;
                    default:
                        return MarshalEncodeModes.Mjpg;
                }
            }
            set { throw new NotImplementedException(); }
        }

        public override void StartRecord()
        {
            throw new NotImplementedException();
        }

        public override void StopRecord()
        {
            throw new NotImplementedException();
        }

        public override List<FilePlayer> QueryRecordFiles(DateTime timeStart, DateTime timeEnd)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Native frame callback: forwards the frame bytes and their length, with 0 as the third
        /// argument, then signals keep-alive so every frame also counts as liveness. Returns 0 to
        /// the library.
        /// </summary>
        private int RealDataCb(int nHandle, ref AvFrameData avFrameData, IntPtr userData)
        {
            OnNewFrameData(new FrameDataEventArgs(
                avFrameData.Data,
                (uint)avFrameData.DataLength, 0));
            OnKeepAliveData();
            return 0;
        }
    }
}
