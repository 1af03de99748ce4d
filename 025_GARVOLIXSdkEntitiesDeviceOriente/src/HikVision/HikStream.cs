/*
 * Presents a HikVision channel stream: it reads encoding parameters from the device and feeds live
 * data from the SDK to subscribers. The ImageSize, EncodeMode and FrameRate getters all go through
 * GetCompressionSettings. That method takes the channel compression config from a per-stream cache
 * or fetches it through HikSdkImplementor, and picks the block that matches StreamType. The
 * getters then translate the SDK's numeric codes with lookup switches. RegisterDataCallBack starts
 * real play with RealDataCallBack, which raises frame-data and keep-alive events for each chunk
 * and keeps a copy of the latest stream header. InsertInitData replays that header to a new
 * handler, and UnRegisterDataCallBack stops play and resets the play id that both registration
 * methods share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.SdkEntities.DeviceOriented.HikVision
{
    public sealed class HikStream : Stream
    {
        #region protected

        /// <summary>
        /// Тип данных SDK: заголовок потока
        /// </summary>
        const uint SystemHeaderDataType = 1;

        /// <summary>
        /// id воспроизведения
        /// </summary>
        int _playId; //инициализация: простая

        /// <summary>
        /// Данные потока инициализации
        /// </summary>
        byte[] _initBytes; //инициализация: простая


        /// <summary>
        /// Делегат для получения кадров
        /// </summary>
        FRealDataCallBack _cbRealDataCallBack; //инициализация: простая

        /// <summary>
        /// Кэш для хранения параметров компреcсиив(настроек потока)
        /// </summary>
        private readonly ChannelCfgCache<NetDvrCompressionCfgV30> _compressionSettingsCache
            = new ChannelCfgCache<NetDvrCompressionCfgV30>(System.Guid.NewGuid(), 1000);

        #endregion

        #region constructors

        /// <summary>
        /// Only forwards to the base; the StreamType given here later decides which settings block
        /// GetCompressionSettings returns.
        /// </summary>
        public HikStream(Channel channel, StreamTypes streamType)
            : base(channel, streamType)
        {
        }

        #endregion

        #region Инициализация реализатора

        protected override SdkImplementor Imp
        {
            // The getter always returns the HikSdkImplementor singleton, which is why the casts to
            // HikSdkImplementor in this class succeed.
            get { return HikSdkImplementor.Instance; }
        }

        #endregion

        #region параметры для чтения и записи настроек компрессии(настройки потока)

        #region вспомогательный метод

        /// <summary>
        /// Возвращает настройки компрессии(потока)
        /// </summary>
        /// <returns>Параметры компреcсии</returns>
        NetDvrCompressionInfoV30 GetCompressionSettings()
        {
            // Settings come from the cache when it holds them; otherwise they are fetched from the
            // device and stored, so repeated property reads avoid SDK calls while the cache holds
            // a value.
            try
            {
                //проверка есть ли настройки в кэше
                var cachableTemp = _compressionSettingsCache.GetCache();
                NetDvrCompressionCfgV30 netDvrCompressionCfgV30;

                // A null result from GetCache is treated as a miss and leads to an SDK query.
                if (cachableTemp != null)
                    netDvrCompressionCfgV30 = (NetDvrCompressionCfgV30) cachableTemp;
                else //если в кэше не настроек качаем заново и обновляем кэш
                {
                    // Uses the first entry of DeviceConnections whatever its online state; First
                    // throws InvalidOperationException if the device has no connections.
                    netDvrCompressionCfgV30 =
                        ((HikSdkImplementor) Imp).GetChannelCompressionSettings(
                            CoupledChannel.CoupledDevice.DeviceConnections.First(),
                            CoupledChannel.ChannelNumber);
                    // The whole channel config is cached, including the blocks of both stream
                    // types handled below.
                    _compressionSettingsCache.SetCache(netDvrCompressionCfgV30);
                }

                // Only MainStream and ExtraStream1 have a settings block here; ExtraStream2,
                // ExtraStream3, Auto and JpgSnapshot fall through to the final return.
                switch (StreamType)
                {
                    case StreamTypes.MainStream:
                        return netDvrCompressionCfgV30.struNormHighRecordPara; //основной поток

                    case StreamTypes.ExtraStream1:
                        return netDvrCompressionCfgV30.struNetPara;
                        //дополнительный поток
                }
            }
            catch
            {
                throw;
            }

            // Reached only for stream types without a block; callers then read the fields of a
            // newly constructed object.
            return new NetDvrCompressionInfoV30(); //если ничего не прошло вернем пустой
        }

        #endregion

        #region realPlaySound

        /// <summary>
        /// These auto-properties only hold values in this object; nothing in this class sends them
        /// to the device.
        /// </summary>
        public override bool AudioIsEnabled { get; set; }

        #endregion

        #region ImgSize

        /// <summary>
        /// Maps the SDK resolution id to pixel dimensions: id 3 gives 704x576 and id 27 gives
        /// 1920x1080, ids 37 and 39 give that same size, and any id not listed (such as 5, 22 or
        /// anything above 58) gives ImageSize.Invalid.
        /// </summary>
        ImageSize GetImageSizeById(byte imageSizeId)
        {
            switch (imageSizeId)
            {
                case 0:
                    return new ImageSize(528, 384);
                case 1:
                    return new ImageSize(352, 288);
                case 2:
                    return new ImageSize(176, 144);
                case 3:
                    return new ImageSize(704, 576);
                case 4:
                    return new ImageSize(704, 288);
                case 6:
                    return new ImageSize(320, 240);
                case 7:
                    return new ImageSize(160, 120);
                case 12:
                    return new ImageSize(384, 288);
                case 13:
                    return new ImageSize(576, 576);
                case 16:
                    return new ImageSize(640, 480);
                case 17:
                    return new ImageSize(1600, 1200);
                case 18:
                    return new ImageSize(800, 600);
                case 19:
                    return new ImageSize(1280, 720);
                case 20:
                    return new ImageSize(1280, 960);
                case 21:
                    return new ImageSize(1600, 900);
                case 23:
                    return new ImageSize(1536, 1536);
                case 24:
                    return new ImageSize(1920, 1920);
                case 27:
                    return new ImageSize(1920, 1080);
                case 28:
                    return new ImageSize(2560, 1920);
                case 29:
                    return new ImageSize(1600, 304);
                case 30:
                    return new ImageSize(2048, 1536);
                case 31:
                    return new ImageSize(2448, 2048);
                case 32:
                    return new ImageSize(2448, 1200);
                case 33:
                    return new ImageSize(2448, 800);
                case 34:
                    return new ImageSize(1024, 768);
                case 35:
                    return new ImageSize(1280, 1024);
                case 36:
                    return new ImageSize(960, 576);
                case 37:
                    return new ImageSize(1920, 1080);
                case 38:
                    return new ImageSize(1440, 900);
                case 39:
                    return new ImageSize(1920, 1080);
                case 40:
                    return new ImageSize(1920, 540);
                case 41:
                    return new ImageSize(960, 540);
                case 42:
                    return new ImageSize(2336, 1744);
                case 43:
                    return new ImageSize(1920, 1456);
                case 44:
                    return new ImageSize(2593, 2048);
                case 45:
                    return new ImageSize(3296, 2472);
                case 46:
                    return new ImageSize(1376, 768);
                case 47:
                    return new ImageSize(1366, 768);
                case 48:
                    return new ImageSize(1360, 768);
                case 49:
                    return new ImageSize(1680, 1050);
                case 50:
                    return new ImageSize(720, 720);
                case 51:
                    return new ImageSize(1280, 1280);
                case 52:
                    return new ImageSize(2048, 768);
                case 53:
                    return new ImageSize(2048, 2048);
                case 54:
                    return new ImageSize(2560, 2048);
                case 55:
                    return new ImageSize(3072, 2048);
                case 56:
                    return new ImageSize(2304, 1296);
                case 57:
                    return new ImageSize(1280, 800);
                case 58:
                    return new ImageSize(1600, 600);
                default:
                    return ImageSize.Invalid;
            }
        }

        public override ImageSize ImageSize
        {
            // Each read goes through GetCompressionSettings, so it can trigger an SDK query on a
            // cache miss.
            get { return GetImageSizeById(GetCompressionSettings().byResolution); }
            set { throw new NotImplementedException(); }
        }

        public override IEnumerable<ImageSize> SupportedImageSizes
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region encodeMode

        public override MarshalEncodeModes EncodeMode
        {
            get
            {
                // Codes 0 and 1 both report H264, 2 reports H265 and 3 reports Mjpg; any other
                // code also reports H264.
                switch (GetCompressionSettings().byVideoEncType)
                {
                    case 0:
                    case 1:
                        return MarshalEncodeModes.H264;
                    case 2:
                        return MarshalEncodeModes.H265;
                    case 3:
                        return MarshalEncodeModes.Mjpg;

                    default:
                        return MarshalEncodeModes.H264;
                }
            }
            set { throw new NotImplementedException(); }
        }

        public override AudioEncodeModes AudioEncodeMode { get; set; }

        public override IEnumerable<MarshalEncodeModes> SupportedEncodeModes
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region bitrate

        /// <summary>
        /// Held only in this object, like the other plain auto-properties here.
        /// </summary>
        public override int BitRate { get; set; }

        #endregion

        #region framerate

        /// <summary>
        /// Translates the SDK frame-rate id into frames per second: 0 gives 25, ids 5 to 24 give
        /// the listed rates, which are not in rising order (13 gives 20, 14 gives 15), and ids 1 to
        /// 4 or above 24 give 0.
        /// </summary>
        byte GetFrameRateById(byte frameRateId)
        {
            switch (frameRateId)
            {
                case 0: //ff
                    return 25;

                case 5:
                    return 1;
                case 6:
                    return 2;
                case 7:
                    return 4;
                case 8:
                    return 6;
                case 9:
                    return 8;
                case 10:
                    return 10;
                case 11:
                    return 12;
                case 12:
                    return 16;
                case 13:
                    return 20;
                case 14:
                    return 15;
                case 15:
                    return 18;
                case 16:
                    return 22;
                case 17:
                    return 25;
                case 18:
                    return 30;
                case 19:
                    return 35;
                case 20:
                    return 40;
                case 21:
                    return 45;
                case 22:
                    return 50;
                case 23:
                    return 55;
                case 24:
                    return 60;

                default:
                    return 0;
            }
        }


        public override byte FrameRate //частота кадров / количество кадров в секунду 
        {
            // Only the low byte of dwVideoFrameRate is looked up; for example a stored 18 reports
            // 30 fps.
            get { return GetFrameRateById((byte) GetCompressionSettings().dwVideoFrameRate); }
            // Assigned values are discarded; reads always come from the device settings.
            set { }
        }

        #endregion

        #region keyFrameInterval

        public override byte KeyFrameInterval { get; set; }

        #endregion

        #region bitRateType

        public override BitRateTypes BitRateType { get; set; }

        #endregion

        #endregion

        #region real player

        protected override void BindVideoToHwnd(IntPtr hWnd) //привязка видео к hWnd окну
        {
            throw new NotImplementedException();
        }

        public override bool CanUnsignGettingVideoData
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        protected override void UnbindVideoFromHwnd(IntPtr hWnd) //отвязать видео
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Called by the SDK for each live data chunk of the session started in
        /// RegisterDataCallBack; realHandle and pUser are not used.
        /// </summary>
        void RealDataCallBack(int realHandle, uint dataType, IntPtr buffer, uint bufferSize, IntPtr pUser)
        {
            // A header chunk is copied into a managed array, replacing any earlier one, so it
            // outlives the SDK buffer and can be replayed later through InsertInitData and
            // InitBytes.
            if (dataType == SystemHeaderDataType)
            {
                _initBytes = new byte[bufferSize];
                Marshal.Copy(buffer, _initBytes, 0, _initBytes.Length);
            }

            // The header chunk is forwarded like any other data, and every chunk is followed by a
            // keep-alive signal.
            OnNewFrameData(new FrameDataEventArgs(buffer, bufferSize, dataType));
            OnKeepAliveData();
        }

        /// <summary>
        /// Replays the stored stream header to one handler so that it can start decoding
        /// mid-stream; does nothing while no header has arrived or when handler is null.
        /// </summary>
        protected override void InsertInitData(EventHandler<FrameDataEventArgs> handler)
        {
            if (handler == null || _initBytes == null)
                return;
            var ptrInitBytes = IntPtr.Zero;
            try
            {
                // The header is copied to an unmanaged block because FrameDataEventArgs carries a
                // pointer, the same form the SDK callback delivers.
                ptrInitBytes = Marshal.AllocHGlobal(_initBytes.Length);
                Marshal.Copy(_initBytes, 0, ptrInitBytes, _initBytes.Length);
                // The handler runs synchronously and the block is freed right after, so the
                // handler must not keep the pointer beyond the call.
                handler(this, new FrameDataEventArgs(ptrInitBytes, (uint) _initBytes.Length,
                                                     SystemHeaderDataType));
            }
            finally
            {
                // ptrInitBytes stays Zero if AllocHGlobal throws, so only a block that was
                // actually allocated is freed.
                if (ptrInitBytes != IntPtr.Zero)
                    Marshal.FreeHGlobal(ptrInitBytes);
            }
        }

        /// <summary>
        /// Restarts live play: a running session is stopped first so that only one play id is held
        /// at a time.
        /// </summary>
        protected override void RegisterDataCallBack()
        {
            if (_playId > 0)
                UnRegisterDataCallBack();

            // The delegate is created once and kept in a field, so the instance given to
            // RealPlayStart stays referenced by this stream and is reused on every restart.
            if (_cbRealDataCallBack == null)
                _cbRealDataCallBack = RealDataCallBack;

            // On success the returned id is the handle that UnRegisterDataCallBack later passes to
            // RealPlayStop.
            _playId = ((HikSdkImplementor) Imp).RealPlayStart(SelectedConnection, CoupledChannel.ChannelNumber,
                                                              StreamType, _cbRealDataCallBack);
        }

        protected override void UnRegisterDataCallBack()
        {
            // Zero means nothing is playing, so a repeated stop call does nothing.
            if (_playId == 0)
                return;

            try
            {
                ((HikSdkImplementor) Imp).RealPlayStop(_playId);
            }
            finally
            {
                // The id is cleared even if RealPlayStop throws; the exception still reaches the
                // caller.
                _playId = 0;
            }
        }

        #endregion

        #region прочие (общие) св-ва

        public override int DeviceVendorType
        {
            get { return 2; }
        }

        #endregion

        #region инфо потока

        public override byte[] InitBytes
        {
            // Returns the stored array itself, which is null until the first header chunk arrives;
            // changes a caller makes also change what InsertInitData replays.
            get { return _initBytes; }
        }

        #endregion

        #region other methods

        [Obsolete("Данный метод может только \"заморозить\" текущую картинку, но при повторном вызове ничего не происходит")]
        public override void RealPlayPause(Boolean pause)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region методы записи потока видео

        public override void StartRecord()
        {
            throw new NotImplementedException();
        }

        public override void StopRecord()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Методы запроса видео с камер для воспроизведения

        public override List<FilePlayer> QueryRecordFiles(DateTime timeStart, DateTime timeEnd)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
