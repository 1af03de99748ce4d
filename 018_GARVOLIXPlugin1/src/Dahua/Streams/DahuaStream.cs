/*
 * Runs one Dahua live-play session and pushes its raw data to the base class as frames.
 * StartInternal opens playback through the SDK only while _playId is 0, then registers the
 * callback held in _cbRealDataCallBack. RealDataCallBack copies each native buffer into a managed
 * array for SendNewFrame. StopInternal clears the callback, stops playback and always resets
 * _playId to 0. GetCurrentStreamInformation reads the channel configuration, caching it in the
 * shared settings holder, and picks the encoder block for the stream type. Exceptions are logged
 * and returned as failed results carrying the elapsed time, never rethrown.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.Plugin1.Dahua.Settings;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using GARVOLIX.SdkWrapper.Dahua;
using NLog;
using PluginResource = GARVOLIX.Plugin1.PluginResource;

namespace GARVOLIX.Plugin1.Dahua.Streams
{
    /// <summary>
    /// Поток данных с устройства 
    /// и запуск обработчиков новых кадров - реализации для Dahua.
    /// Для остановки всех потоков вызвать Stop()
    /// </summary>
    internal class DahuaStream : BaseStream<int>, IDahuaStream
    {
        /// <summary>
        /// id потока данных
        /// </summary>
        private int _playId;

        /// <summary>
        /// Keeps the delegate handed to the SDK reachable from this object, so the garbage
        /// collector cannot reclaim it while native code may still call it.
        /// </summary>
        private FRealDataCallBack _cbRealDataCallBack;

        /// <summary>
        /// Поток данных с устройства 
        /// и запуск обработчиков новых кадров - реализации для Dahua.
        /// Для остановки всех потоков вызвать Stop()
        /// </summary>
        public DahuaStream()
        {
            // Bound once, so start passes the same delegate instance each time.
            _cbRealDataCallBack = RealDataCallBack;
        }

        /// <summary>
        /// Запуск трансляции
        /// </summary>
        /// <param name="sessionId">id сессии клиента</param>
        /// <param name="deviceInfo">Данные устройства</param>
        /// <param name="streamInfo">Данные потока</param>
        /// <param name="token">Сигнал отмены длительной асинхронной операции</param>
        /// <returns>Результат запуска видео-потока</returns>
        protected override IStreamStartResult<int> StartInternal(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            // The elapsed time is reported in every TaskExecuteResult, on success or failure.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // A nonzero _playId means a session is already open, so a repeated start returns
                // success without opening a second one.
                if (_playId == 0)
                {
                    // The play id must exist before the callback can be attached to it.
                    _playId = RealPlayStart(sessionId, streamInfo.ChannelNumber, streamInfo.Type);
                    DhClient.SetRealDataCallBack(_playId, _cbRealDataCallBack);
                }
                // Stopped before Elapsed is read; the second Stop in finally has no further
                // effect.
                stopwatch.Stop();
                var executeResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new StreamStartResult<int>(sessionId, streamInfo, executeResult);
            }
            catch (Exception ex)
            {
                _logger.Error("StartInternal {0}, {1}. Message:{2}", deviceInfo, streamInfo, ex.Message);
                var executeResult = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
                return new StreamStartResult<int>(sessionId, streamInfo, executeResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Остановка трансляции
        /// </summary>
        /// <param name="sessionId">id сессии клиента</param>
        /// <param name="deviceInfo">Данные устройства</param>
        /// <param name="streamInfo">Данные потока</param>
        /// <returns>Результат остановки видео-потока</returns>
        protected override IStreamStopResult<int> StopInternal(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // Stopping a stream that was never started returns an error result built from the
                // resource string rather than throwing.
                if (_playId == 0)
                {
                    var error = string.Format(PluginResource.BaseStream_StreamNotExist, deviceInfo, streamInfo);
                    return new StreamStopResult<int>(sessionId, streamInfo, new TaskExecuteResult(stopwatch.Elapsed, error));
                }
                // The callback for this play id is cleared first, and only then is the play
                // session stopped.
                DhClient.SetRealDataCallBack(_playId, null);
                DhClient.StopRealPlayEx(_playId);
                var executeResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new StreamStopResult<int>(sessionId, streamInfo, executeResult);
            }
            catch (Exception ex)
            {
                _logger.Error("StopInternal {0}, {1}. Message:{2}", deviceInfo, streamInfo, ex.Message);
                _logger.Error(ex.StackTrace);
                var executeResult = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
                return new StreamStopResult<int>(sessionId, streamInfo, executeResult);
            }
            finally
            {
                stopwatch.Stop();
                // Reset in finally, so even a failed stop lets the next StartInternal open a new
                // session.
                _playId = 0;
            }
        }

        /// <summary>
        /// Запрос о данных о текущем видео потоке (доступно, после успешного запуска трансляции)
        /// </summary>
        /// <param name="sessionId">id сессии клиента</param>
        /// <param name="deviceInfo">Данные устройства</param>
        /// <param name="streamInfo">Данные потока</param>
        /// <returns>Данные о потоке видео данных</returns>
        protected override ICurrentStreamInfoResult GetCurrentStreamInformation(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // Served from the cache when possible, otherwise queried from the device.
                var channelCfg = GetChannelCfgSettings(sessionId, deviceInfo.Guid, streamInfo);

                var videoEncodeMode = GetVideoEncodeMode(streamInfo.Type, channelCfg);
                var audioEncodeMode = GetAudioEncodeMode(streamInfo.Type, channelCfg);
                var framesPerSec = GetFrameRate(streamInfo.Type, channelCfg);
                var executeResult = new TaskExecuteResult(stopwatch.Elapsed);
                return new CurrentStreamInfoResult(videoEncodeMode, audioEncodeMode, framesPerSec, executeResult);
            }
            catch (Exception ex)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo, streamInfo, ex.Message);
                _logger.Error(ex.StackTrace);
                var executeResult = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
                // This failure result carries only the execution result, with no codec or
                // frame-rate values.
                return new CurrentStreamInfoResult(executeResult);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Looks up the singleton settings holder by a key built from the structure type, device
        /// guid, channel and stream type. On a miss it queries the device with GetDevConfig and
        /// stores the answer under the same key. GetStructure hands the lambda a pointer and a
        /// size, which it passes on to the SDK.
        /// </summary>
        private DhdevChannelCfg GetChannelCfgSettings(int sessionId, Guid deviceGuid, StreamInfo streamInfo)
        {
            var sessionSettingsHolder = IoCPluginCore.Instance.Get<IDahuaSettingsHolder>();
            var settingsType = typeof (DhdevChannelCfg);
            var keySettings = new KeySettings(settingsType, deviceGuid, streamInfo.ChannelNumber, streamInfo.Type);
            var dhdevChannelCfgSettings = sessionSettingsHolder.GetByKey<DhdevChannelCfg>(keySettings);
            // A struct equal to its default value counts as "not cached", so such a configuration
            // is fetched from the device again on every call.
            if (!dhdevChannelCfgSettings.Equals(default(DhdevChannelCfg)))
            {
                return dhdevChannelCfgSettings;
            }
            var structure = GetStructure<DhdevChannelCfg>((ptr, structSize) => DhClient.GetDevConfig(sessionId, DevConfigCommand.ChannelCfg, streamInfo.ChannelNumber, ptr, (uint)structSize, 2000));
            sessionSettingsHolder.AddOrUpdate(keySettings, structure);
            return structure;
        }

        /// <summary>
        /// Запуск нового видеопотока
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="channelNum"></param>
        /// <param name="streamType"></param>
        /// <returns>id потока</returns>
        public int RealPlayStart(int sessionId, int channelNum, StreamTypes streamType)
        {
            // Realplay stays in effect when none of the four flags is set. The checks run in order
            // and the last match wins, so MainVideoStream | AdditionalVideoStream2 yields
            // Realplay_2.
            RealplayTypes realPlayType = RealplayTypes.Realplay;

            if (streamType.HasFlag(StreamTypes.MainVideoStream))
            {
                realPlayType = RealplayTypes.Realplay_0;
            }
            if (streamType.HasFlag(StreamTypes.AdditionalVideoStream1))
            {
                realPlayType = RealplayTypes.Realplay_1;
            }
            if (streamType.HasFlag(StreamTypes.AdditionalVideoStream2))
            {
                realPlayType = RealplayTypes.Realplay_2;
            }
            if (streamType.HasFlag(StreamTypes.AdditionalVideoStream3))
            {
                realPlayType = RealplayTypes.Realplay_3;
            }
            // The returned id is what StartInternal stores in _playId and later passes to
            // SetRealDataCallBack and StopRealPlayEx.
            return DhClient.RealPlayEx(sessionId, channelNum, IntPtr.Zero, realPlayType);
        }

        /// <summary>
        /// метод обработки реального видео
        /// </summary>
        /// <param name="playId"></param>
        /// <param name="dataType"></param>
        /// <param name="buffer"></param>
        /// <param name="bufferSize"></param>
        /// <param name="dwUser"></param>
        private void RealDataCallBack(int playId, uint dataType, IntPtr buffer, uint bufferSize, IntPtr dwUser)
        {
            // Allocates a fresh array of bufferSize bytes for every call and ignores dataType and
            // dwUser. All exceptions are swallowed so that none leave the callback and reach the
            // SDK's native caller.
            try
            {
                var bytes = new byte[bufferSize];
                Marshal.Copy(buffer, bytes, 0, (int) bufferSize);
                SendNewFrame(bytes);
            }
            catch
            {
            }
        }

        private VideoEncodeModes GetVideoEncodeMode(StreamTypes type, DhdevChannelCfg channelCfg)
        {
            // The encoder block is chosen by GetStreamOpt; an unmatched type gives the default
            // struct, whose EncodeMode is 0.
            var encodeMode = (int)GetStreamOpt(type, channelCfg).EncodeMode;
            // A numeric mode with no VideoEncodeModes member maps to Unknown instead of producing
            // an unnamed enum value.
            if (!Enum.IsDefined(typeof(VideoEncodeModes), encodeMode))
            {
                return VideoEncodeModes.Unknown;
            }
            return (VideoEncodeModes)encodeMode;
        }

        private AudioEncodeModes GetAudioEncodeMode(StreamTypes type, DhdevChannelCfg channelCfg)
        {
            // Unlike the video mode, FormatTag is cast with no IsDefined check, so an unlisted
            // value passes through as a bare number.
            return (AudioEncodeModes)GetStreamOpt(type, channelCfg).FormatTag;
        }

        private byte GetFrameRate(StreamTypes type, DhdevChannelCfg channelCfg)
        {
            return GetStreamOpt(type, channelCfg).FramesPerSec;
        }

        /// <summary>
        /// Matches exact values only, unlike the HasFlag checks in RealPlayStart. The main stream
        /// uses MainVideoEncOpt[0], and additional streams 1 to 3 use AssiVideoEncOpt indexes 0 to
        /// 2. Combined flags or any other type return a zero-initialised struct.
        /// </summary>
        private DhVideoencOpt GetStreamOpt(StreamTypes type, DhdevChannelCfg channelCfg)
        {
            switch (type)
            {
                case StreamTypes.MainVideoStream: return channelCfg.MainVideoEncOpt[0];
                case StreamTypes.AdditionalVideoStream1: return channelCfg.AssiVideoEncOpt[0];
                case StreamTypes.AdditionalVideoStream2: return channelCfg.AssiVideoEncOpt[1];
                case StreamTypes.AdditionalVideoStream3: return channelCfg.AssiVideoEncOpt[2];
            }
            return default(DhVideoencOpt);
        }
    }
}
