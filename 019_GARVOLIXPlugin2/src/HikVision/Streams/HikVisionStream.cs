/*
 * Runs one live preview through the Hik SDK and reads a stream's compression settings.
 * StartInternal converts the channel number, opens a preview with RealPlayV40 and stores the
 * returned handle in _playId. The SDK then pushes data to RealDataCallBack, which copies blocks of
 * type 2 into byte arrays and forwards them through SendNewFrame. StopInternal closes that handle
 * and resets _playId to -1, so one instance serves one preview at a time.
 * GetCurrentStreamInformation prefers settings stored in the settings holder and queries the
 * device only when none are stored. Exceptions in the three overrides are logged and returned as a
 * timed TaskExecuteResult carrying the message instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.Plugin2.HikVision.Helpers;
using GARVOLIX.Plugin2.HikVision.Settings;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.Plugin2.HikVision.Streams
{
    class HikVisionStream: BaseStream<HikSessionId>, IHikVisionStream
    {
        /// <summary>
        /// Held in a field so the delegate stays referenced for as long as the SDK may call it; a
        /// delegate created only for the RealPlayV40 call could be reclaimed by the garbage
        /// collector while native code still holds it.
        /// </summary>
        private readonly FRealDataCallBack _cbRealDataCallBack;
        private readonly IChannelNumberConverter _channelConverter;
        /// <summary>
        /// Handle returned by RealPlayV40, where -1 means no preview is open. StartInternal opens a
        /// preview only while this is negative, and StopInternal always sets it back to -1.
        /// </summary>
        private Int32 _playId = -1;

        public HikVisionStream(IChannelNumberConverter channelConverter)
        {
            _channelConverter = channelConverter;
            _cbRealDataCallBack = RealDataCallBack;
        }

        protected override IStreamStartResult<HikSessionId> StartInternal(HikSessionId sessionId, DeviceInfo deviceInfo,
                                                                         StreamInfo streamInfo, CancellationToken token)
        {
            var watch = new Stopwatch();
            watch.Start();
            try
            {
                // A second start while a preview is open returns a success result and reuses the
                // existing handle; it does not open another preview.
                if (_playId < 0)
                {
                    // lChannel takes the SDK numbering, not the plugin's streamInfo.ChannelNumber.
                    int channel = _channelConverter.ToSdkDeviceChannelNumber(deviceInfo.Guid, streamInfo.ChannelNumber);
                    // MAIN maps to stream type 0, and every other type, EXTRA included, maps to 1.
                    // No window handle is passed, and data is taken through the callback given
                    // below.
                    var previewInfo = new NetDvrPreviewInfo
                    {
                        lChannel = channel,
                        dwStreamType = (UInt32)(streamInfo.Type == StreamTypes.MAIN ? 0 : 1),
                        dwLinkMode = 0,
                        hPlayWnd = IntPtr.Zero,
                        bBlocked = true,
                        bPassbackRecord = 0,
                        byPreviewMode = 0,
                        byProtoType = 0
                    };
                    // Whatever RealPlayV40 returns is stored here. If the value is negative, the
                    // instance stays in the not-started state, so the next start tries again.
                    _playId = HikClient.RealPlayV40((Int32) sessionId, ref previewInfo, _cbRealDataCallBack, IntPtr.Zero);
                }

                watch.Stop();
                var result = new TaskExecuteResult(watch.Elapsed);
                return new StreamStartResult<HikSessionId>(sessionId, streamInfo, result);
            }
            catch(Exception ex)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo,
                    streamInfo, ex.Message);
                // The failure result carries the exception message and the time elapsed so far, so
                // the caller receives a result rather than an exception.
                var result = new TaskExecuteResult(watch.Elapsed, ex.Message);
                return new StreamStartResult<HikSessionId>(sessionId, streamInfo, result);
            }
            finally
            {
                watch.Stop();
            }
        }

        protected override IStreamStopResult<HikSessionId> StopInternal(HikSessionId sessionId, DeviceInfo deviceInfo,
                                                                       StreamInfo streamInfo)
        {
            var watch = new Stopwatch();
            watch.Start();
            try
            {
                // Stopping with no open preview is reported as a failure whose message is
                // BaseStream_StreamNotExist, formatted with the device and the stream.
                if (_playId < 0)
                {
                    string errorMessage = string.Format(PluginResource.BaseStream_StreamNotExist, deviceInfo,
                                                        streamInfo);
                    return new StreamStopResult<HikSessionId>(sessionId, streamInfo, 
                                                              new TaskExecuteResult(watch.Elapsed, errorMessage));

                }
                HikClient.StopRealPlay(_playId);
                var result = new TaskExecuteResult(watch.Elapsed);
                return new StreamStopResult<HikSessionId>(sessionId, streamInfo, result);
            }
            catch(Exception ex)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo,
                    streamInfo, ex.Message);

                var result = new TaskExecuteResult(watch.Elapsed, ex.Message);
                return new StreamStopResult<HikSessionId>(sessionId, streamInfo, result);
            }
            finally
            {
                watch.Stop();
                // Runs on every path, including the not-open and exception paths, so after any
                // stop call the instance counts as not started and a new start opens a fresh
                // preview.
                _playId = -1;
            }
        }

        protected override ICurrentStreamInfoResult GetCurrentStreamInformation(HikSessionId sessionId, 
                                                                                DeviceInfo deviceInfo, 
                                                                                StreamInfo streamInfo)
        {
           
            var watch = new Stopwatch();
            watch.Start();
            try
            {
                // The video mode and the frame rate both come from this one compression structure,
                // while the audio mode is UNKNOWN whatever the structure holds.
                NetDvrCompressionInfoV30 channelCfg = GetStreamSettings((int) sessionId, deviceInfo.Guid, streamInfo);
                var videoEncodeMode = GetVideoEncodeMode(streamInfo.Type, channelCfg);
                var audioEncodeMode = GetAudioEncodeMode(streamInfo.Type, channelCfg);
                var frameRate = GetFrameRate(channelCfg);
                var result = new TaskExecuteResult(watch.Elapsed);

                return new CurrentStreamInfoResult(videoEncodeMode, audioEncodeMode, frameRate, result);
            }
            catch(Exception ex)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo,
                    streamInfo, ex.Message);
                // Unlike start and stop, this path also logs the stack trace.
                _logger.Error(ex.StackTrace);

                var result = new TaskExecuteResult(watch.Elapsed, ex.Message);
                return new CurrentStreamInfoResult(result);
            }
            finally
            {
                watch.Stop();
            }

        }

        /// <summary>
        /// Called by the SDK for each delivered block, with realHandle identifying the preview.
        /// Only dataType 2 is handled, and every other type is dropped. The native buffer is copied
        /// into a new managed array of bufferSize bytes before SendNewFrame, so the forwarded frame
        /// is a managed copy.
        /// </summary>
        private void RealDataCallBack(Int32 realHandle, UInt32 dataType, IntPtr buffer, UInt32 bufferSize, IntPtr pUser)
        {
            // Any exception from copying or forwarding is caught and dropped, so none leaves the
            // callback.
            try
            {
                switch ( dataType ) 
                {  
                    case 2:  
                        var data = new Byte[bufferSize];
                        Marshal.Copy( buffer, data, 0, (int)bufferSize );
                        SendNewFrame(data);
                        break;
                    default:     
                        break; 
                }   
            }
            catch{}
        }

        /// <summary>
        /// Looks up stored compression settings under a key made of the structure type, device
        /// Guid, plugin channel number and stream type. A stored value equal to a
        /// default-constructed structure counts as absent. In that case the device is queried with
        /// GetCompressCfgV30 on the SDK channel number: MAIN takes the struNormHighRecordPara part,
        /// EXTRA the struNetPara part, and any other type gets a default structure. Values read
        /// from the device are returned without being stored in the holder.
        /// </summary>
        private NetDvrCompressionInfoV30 GetStreamSettings(int sessionId, Guid deviceGuid, StreamInfo streamInfo)
        {
            var settings = IoCPluginCore.Instance.Get<IHikVisionSettingsHolder>();
            var typeCof = typeof (NetDvrCompressionInfoV30);

            // The key uses the plugin's channel number, while the device query below uses the
            // converted SDK number.
            var keySettings = new KeySettings(typeCof, deviceGuid, streamInfo.ChannelNumber, streamInfo.Type);
            var streamSettings = settings.GetByKey<NetDvrCompressionInfoV30>(keySettings);
            if(!streamSettings.Equals(new NetDvrCompressionInfoV30()))
            {
                return streamSettings;
            }

            int channelNumber = _channelConverter.ToSdkDeviceChannelNumber(deviceGuid, streamInfo.ChannelNumber);
            // The lambda receives a pointer and the structure size from GetStructure and passes
            // them to GetDvrConfig for that channel.
            var streamConfig = GetStructure<NetDvrCompressionCfgV30>((ptr, structSize) => 
                            HikClient.GetDvrConfig(sessionId, DvrConfigCommands.GetCompressCfgV30, channelNumber, ptr, (UInt32)structSize));

            switch ( streamInfo.Type ) 
            {  
                case StreamTypes.MAIN:   
                    return streamConfig.struNormHighRecordPara;  
                case StreamTypes.EXTRA:     
                    return streamConfig.struNetPara;  
                default:     
                    return new NetDvrCompressionInfoV30(); 
            }   
        }

        /// <summary>
        /// Maps byVideoEncType as follows: 0 and 1 give H264, 2 gives MPEG4, 3 gives H265, and any
        /// other value falls back to H264.
        /// </summary>
        private VideoEncodeModes GetVideoEncodeMode(StreamTypes type, NetDvrCompressionInfoV30 channelCfg)
        {
            switch ( channelCfg.byVideoEncType ) 
            {  
                case 0:   
                case 1:  
                    return VideoEncodeModes.H264;
                case 2:     
                    return VideoEncodeModes.MPEG4;  
                case 3:     
                    return VideoEncodeModes.H265;
                default:     
                    return VideoEncodeModes.H264; 
            }   
        }

        /// <summary>
        /// Returns UNKNOWN for every stream type and every configuration.
        /// </summary>
        private AudioEncodeModes GetAudioEncodeMode(StreamTypes type, NetDvrCompressionInfoV30 channelCfg)
        {
            return AudioEncodeModes.UNKNOWN;
        }

        /// <summary>
        /// The frame rate field is cast to a byte. Values up to 255 pass unchanged; in an unchecked
        /// context larger values keep only the low eight bits, so 300 becomes 44.
        /// </summary>
        private Byte GetFrameRate(NetDvrCompressionInfoV30 channelCfg)
        {
            return (Byte)channelCfg.dwVideoFrameRate;
        }
    }
}
