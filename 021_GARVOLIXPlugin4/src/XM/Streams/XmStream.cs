/*
 * Runs one live stream from an XM device through XmClient. StartInternal opens a real-play handle
 * and registers RealDataCallBack, which forwards each SDK data buffer to SendNewFrame as a byte
 * array. StopInternal unregisters the callback and closes the handle. The shared state is _playId,
 * where zero means nothing is open. GetCurrentStreamInformation reads encode settings from the
 * settings holder, or from the device when nothing is cached, and maps them to a video mode and a
 * frame rate. Each operation times itself and turns exceptions into failed results instead of
 * throwing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.Settings.Holders;
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using GARVOLIX.Plugin4.XM.Settings;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.Plugin4.Xm.Streams
{
    internal class XmStream : BaseStream<int>, IXmStream
    {
        #region Constants

        /// <summary>
        /// This is the channel argument for the encode-config query in GetStreamSettings; the
        /// returned per-channel array is then indexed by the stream's own channel number.
        /// </summary>
        private const int INVALID_CHANNEL = -1;

        #endregion

        #region Fields

        /// <summary>
        /// This holds the real-play handle returned by RealPlayStart. StartInternal sets it, and
        /// StopInternal's finally resets it to zero.
        /// </summary>
        private int _playId;

        /// <summary>
        /// Kept in a field so that the same delegate instance goes to both SetRealDataCallBack and
        /// DelRealDataCallBack, and stays referenced while it is registered.
        /// </summary>
        private readonly fRealDataCallBack _cbRealDataCallBack;

        #endregion

        #region Constructors

        public XmStream()
        {
            _cbRealDataCallBack = RealDataCallBack;
        }

        #endregion

        #region Methods

        protected override IStreamStartResult<int> StartInternal(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            var totalExecutionStopwatch = new Stopwatch();
            totalExecutionStopwatch.Start();

            try
            {
                // A play is opened only when none is open, so a repeated start keeps the existing
                // handle and still reports success.
                if(_playId == 0)
                {
                    _playId = RealPlayStart(sessionId, streamInfo.ChannelNumber, streamInfo.Type);
                    // The callback is registered on the handle just returned; RealDataCallBack
                    // never reads the user value passed here as zero.
                    XmClient.SetRealDataCallBack(_playId,_cbRealDataCallBack,0);
                }

                var result = new TaskExecuteResult(totalExecutionStopwatch.Elapsed);
                return new StreamStartResult<int>(sessionId, streamInfo, result);
            }
            catch (Exception e)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo, streamInfo, e.Message);
                var result = new TaskExecuteResult(totalExecutionStopwatch.Elapsed, e.Message);
                return new StreamStartResult<int>(sessionId, streamInfo, result);
            }
            finally
            {
                totalExecutionStopwatch.Stop();
            }
        }

        protected override IStreamStopResult<int> StopInternal(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            var totalExecutionStopwatch = new Stopwatch();
            totalExecutionStopwatch.Start();

            try
            {
                // With no open handle there is nothing to stop, so the resource message is
                // formatted with the device and stream and returned as a failed result.
                if (_playId == 0)
                {
                    var errorMessage = string.Format(PluginResource.BaseStream_StreamNotExist, deviceInfo, streamInfo);
                    var errorResult = new TaskExecuteResult(totalExecutionStopwatch.Elapsed, errorMessage);
                    return new StreamStopResult<int>(sessionId, streamInfo, errorResult);
                }

                // The data callback is removed before play is stopped, using the same delegate
                // instance that was registered.
                XmClient.DelRealDataCallBack(_playId, _cbRealDataCallBack,0);
                XmClient.StopRealPlay(_playId,IntPtr.Zero);

                var result = new TaskExecuteResult(totalExecutionStopwatch.Elapsed);
                return new StreamStopResult<int>(sessionId, streamInfo, result);
            }
            catch (Exception e)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo, streamInfo, e.Message);
                var result = new TaskExecuteResult(totalExecutionStopwatch.Elapsed, e.Message);
                return new StreamStopResult<int>(sessionId, streamInfo, result);
            }
            finally
            {
                totalExecutionStopwatch.Stop();
                // This runs after the early return and after exceptions as well, so the next
                // StartInternal always opens a new play.
                _playId = 0;
            }
        }

        protected override ICurrentStreamInfoResult GetCurrentStreamInformation(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            var totalExecutionStopwatch = new Stopwatch();
            totalExecutionStopwatch.Start();

            try
            {
                // Any exception while reading or mapping settings is caught below and yields a
                // result that carries no stream values. One example is a channel number outside
                // the device's array.
                var streamParam = GetStreamSettings(sessionId, deviceInfo.Guid, streamInfo);
                VideoEncodeModes videoEncodeMode = GetVideoEncodeMode(streamParam);
                AudioEncodeModes audioEncodeMode = GetAudioEncodeMode(streamInfo.Type, streamParam);
                byte frameRate = GetFrameRate(streamParam);
                var result = new TaskExecuteResult(totalExecutionStopwatch.Elapsed);
                return new CurrentStreamInfoResult(videoEncodeMode, audioEncodeMode, frameRate, result);
            }
            catch (Exception e)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo, streamInfo, e.Message);
                _logger.Error(e.StackTrace);
                var result = new TaskExecuteResult(totalExecutionStopwatch.Elapsed, e.Message);
                return new CurrentStreamInfoResult(result);
            }
            finally
            {
                totalExecutionStopwatch.Stop();
            }
        }

        /// <summary>
        /// Builds client info with no window handle, maps the stream type to the SDK stream index
        /// and returns RealPlay's handle. For example, channel 2 with Minor gives nChannel 2 and
        /// nStream 1, while Main or any other type gives nStream 0.
        /// </summary>
        public int RealPlayStart(int sessionId, int channelNum, StreamTypes streamType)
        {
            var clientInfo = new H264DvrClientinfo
            {
                hWnd = System.IntPtr.Zero,
                nChannel = channelNum,
            };

            switch (streamType)
            {
                case StreamTypes.Main:
                    clientInfo.nStream = 0;
                    break;
                case StreamTypes.Minor:
                    clientInfo.nStream = 1;
                    break;
                default:
                    clientInfo.nStream = 0;
                    break;
            }

            return XmClient.RealPlay(sessionId, ref clientInfo);
        }

        /// <summary>
        /// Copies bufferSize bytes from the unmanaged buffer into a new array and hands it to
        /// SendNewFrame, so a 4096-byte delivery becomes a 4096-byte frame. It does not examine
        /// realHandle or dataType. Exceptions are swallowed so none leaves the callback, and it
        /// returns true every time.
        /// </summary>
        private bool RealDataCallBack(int realHandle, int dataType, IntPtr buffer, int bufferSize,int dwuser)
        {
            try
            {
                byte[] sDATA = new byte[bufferSize];

                Marshal.Copy(buffer, sDATA, 0, bufferSize);
                SendNewFrame(sDATA);
            }
            catch
            {
                //ignore
            }

            return true;
        }

        /// <summary>
        /// 目前只支持  1.main:主码流;2.sub:辅码流
        /// </summary>
        private SdkMediaFormat GetStreamSettings(int sessionId, Guid deviceGuid, StreamInfo streamInfo)
        {
            // Cached settings are keyed by struct type, device guid, channel number and stream
            // type.
            var container = IoCPluginCore.Instance.Get<IXmSettingsHolder>();
            var keySettings = new KeySettings(typeof(SdkMediaFormat), deviceGuid, streamInfo.ChannelNumber, streamInfo.Type);
            SdkMediaFormat value = container.GetByKey<SdkMediaFormat>(keySettings);

            // A value equal to the default struct counts as not cached, so a stored all-default
            // entry falls through to the device query.
            if (!value.Equals(default(SdkMediaFormat)))
            {
                return value;
            }

            // GetStructure supplies a buffer pointer and its size, and the lambda fills the buffer
            // from the device's encode configuration.
            SdkEncodeConfigAll configAll = GetStructure<SdkEncodeConfigAll>((ptr,structSize) =>
            {
                var getStructureResult = XmClient.GetDevConfig(sessionId,
                SdkConfigType.XM_DEV_ENCODE,
                    INVALID_CHANNEL,ptr,(uint)structSize);
                return getStructureResult;
            });

            // Main reads dstMainFmt[0] and Minor dstExtraFmt[0]. A type with neither flag gets a
            // default struct, which maps to H264 at 0 fps.
            if ((streamInfo.Type & StreamTypes.Main) != 0 || (streamInfo.Type & StreamTypes.Minor) != 0)
            {
                // ChannelNumber indexes the array directly, so a number outside its bounds throws.
                var encode = configAll.vEncodeConfigAll[streamInfo.ChannelNumber];
                // When a type carries both flags, Main is tested first and its format wins.
                return (streamInfo.Type & StreamTypes.Main) != 0 ? encode.dstMainFmt[0] : encode.dstExtraFmt[0];
            }

            return default(SdkMediaFormat);
        }

        private VideoEncodeModes GetVideoEncodeMode(SdkMediaFormat streamParam)
        {
            return ConvertEncodeMode(streamParam.vfFormat.iCompression);
        }

        private AudioEncodeModes GetAudioEncodeMode(StreamTypes type, SdkMediaFormat streamParam)
        {
            // Always returns Unknow; neither argument is read.
            return AudioEncodeModes.Unknow;
        }

        private byte GetFrameRate(SdkMediaFormat streamParam)
        {
            // The SDK frame rate is narrowed to byte, so a device reporting 25 fps yields 25.
            return (byte)streamParam.vfFormat.nFPS;
        }

        /// <summary>
        /// Any value not listed reports as H264.
        /// </summary>
        private VideoEncodeModes ConvertEncodeMode(SdkCaptureCompT captureComp)
        {
            // All three MPEG4 compression variants collapse into a single MPEG4 value.
            switch (captureComp)
            {
                case SdkCaptureCompT.SDK_CAPTURE_COMP_H264:
                    return VideoEncodeModes.H264;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_H265:
                    return VideoEncodeModes.H265;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_DIVX_MPEG4:
                case SdkCaptureCompT.SDK_CAPTURE_COMP_MS_MPEG4:
                case SdkCaptureCompT.SDK_CAPTURE_COMP_FCC_MPEG4:
                    return VideoEncodeModes.MPEG4;
                case SdkCaptureCompT.SDK_CAPTURE_COMP_MJPG:
                    return VideoEncodeModes.MJPG;
                default:
                    return VideoEncodeModes.H264;
            }
        }

        #endregion
    }
}
