/*
 * Drives one camera stream through the vendor SDK on an int session handle and forwards its frames
 * to the base stream. StartInternal reads the device's parameters for the requested stream type,
 * points the session at that stream id, opens the camera, starts audio when the device reports it
 * can, and registers the frame callback. StopInternal unregisters the callback, then closes audio
 * and the camera. While the callback is registered, AvDataCallBack copies each native frame into a
 * managed array and hands it to SendNewFrame. Any SDK failure comes back as a result carrying the
 * exception message, never as a thrown exception.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.PluginCore.Base.Streams;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Streams.Enums;
using GARVOLIX.SdkWrapper.Sunell;
using DeviceInfo = GARVOLIX.PluginCore.Info.DeviceInfo;
using StreamTypes = GARVOLIX.PluginCore.Enums.StreamTypes;

namespace GARVOLIX.Plugin3.Sunell.Streams
{
    /// <summary>
    /// One live stream per instance, read through the SDK's Remote_Camera3 calls on the session
    /// handle; _isOpen tells whether the camera is open on it.
    /// </summary>
    class SunellStream : BaseStream<int>, ISunellStream
    {
        /// <summary>
        /// Kept in a field so the delegate handed to native code is not collected while the SDK can
        /// still call it.
        /// </summary>
        private readonly FAvData _cbAvData;

        /// <summary>
        /// StartInternal sets this as soon as the camera opens, before audio and the callback are
        /// set up, and every StopInternal call clears it.
        /// </summary>
        private bool _isOpen;

        public SunellStream()
        {
            // The method group becomes one delegate here, and StartInternal passes this same
            // instance every time, so the delegate that native code holds is always the one this
            // field keeps alive.
            _cbAvData = AvDataCallBack;
        }

        protected override IStreamStartResult<int> StartInternal(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token)
        {
            var watch = new Stopwatch();
            watch.Start();
            try
            {
                // Starting again while the camera is open keeps it and still reports success.
                if (!_isOpen)
                {
                    // Read first because its nStreamId picks the device stream to open. A stream
                    // type that ToStreamIndex does not know throws here, so the camera is never
                    // opened and the catch reports the failure.
                    var streamParam = GetStreamParam(sessionId, streamInfo.Type);
                    // Format and default stream id are both set on the session before the camera
                    // is opened on it.
                    SunellClient.RemoteCamera3SetStreamFormat(sessionId, SunellStreamFormat.RawOrH264Hsp);
                    SunellClient.RemoteCamera3SetDefaultStreamId(sessionId, (uint)streamParam.nStreamId);
                    // The SDK counts cameras from 1, the plug-in's channels from 0.
                    SunellClient.RemoteCamera3Open(sessionId, streamInfo.ChannelNumber + 1);
                    _isOpen = true;
                    // Queries audio support in a separate call that uses the device's address,
                    // login and password, with the port narrowed to ushort; audio starts only when
                    // the answer is true.
                    if (SunellClient.GetAudioAbility(deviceInfo.Ip, (ushort)deviceInfo.Port, deviceInfo.AutorizationInfo.Login, deviceInfo.AutorizationInfo.Password))
                    {
                        SunellClient.RemoteCamera3StartAudio(sessionId);
                    }
                    // Registered last, after the camera and any audio are running, and it hands
                    // over the field-held delegate.
                    SunellClient.RemoteCamera3SetAvDateCallback(sessionId, _cbAvData);
                }

                // Also reached when the camera was already open: nothing is reopened, and the
                // result reports success with the elapsed time.
                return new StreamStartResult<int>(sessionId, streamInfo, new TaskExecuteResult(watch.Elapsed));
            }
            catch (Exception ex)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo, streamInfo, ex.Message);
                return new StreamStartResult<int>(sessionId, streamInfo, new TaskExecuteResult(watch.Elapsed, ex.Message));
            }
            finally
            {
                watch.Stop();
            }
        }

        protected override IStreamStopResult<int> StopInternal(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            var watch = new Stopwatch();
            watch.Start();
            try
            {
                // Stopping a stream that was never started, or that is already stopped, makes no
                // SDK call and returns a failure built from the stream-not-exist resource message.
                if (!_isOpen)
                {
                    var errorMessage = string.Format(PluginResource.BaseStream_StreamNotExist, deviceInfo, streamInfo);
                    return new StreamStopResult<int>(sessionId, streamInfo, new TaskExecuteResult(watch.Elapsed, errorMessage));
                }

                // The data callback is cleared first, so no frames arrive while audio and the
                // camera close.
                SunellClient.RemoteCamera3SetAvDateCallback(sessionId, null);
                SunellClient.RemoteCamera3StopAudio(sessionId);
                SunellClient.RemoteCamera3Close(sessionId);
                return new StreamStopResult<int>(sessionId, streamInfo, new TaskExecuteResult(watch.Elapsed));
            }
            catch (Exception ex)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo, streamInfo, ex.Message);
                return new StreamStopResult<int>(sessionId, streamInfo, new TaskExecuteResult(watch.Elapsed, ex.Message));
            }
            finally
            {
                watch.Stop();
                // Reset even when closing fails, so the next start opens the camera again.
                _isOpen = false;
            }
        }

        /// <summary>
        /// Reads the parameters from the device on every call and does not look at _isOpen, so it
        /// answers whether or not the stream is open.
        /// </summary>
        protected override ICurrentStreamInfoResult GetCurrentStreamInformation(int sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            var watch = new Stopwatch();
            watch.Start();
            try
            {
                var streamParam = GetStreamParam(sessionId, streamInfo.Type);
                // The video and audio encoder fields share one enum type, so each mapper returns
                // Unknown for the other's codecs; the frame rate is cast to byte.
                return new CurrentStreamInfoResult(ToVideoEncodeMode(streamParam.nVideoEncoderType),
                    ToAudioEncodeMode(streamParam.nAudioEncoderType), (byte)streamParam.nFrameRate, new TaskExecuteResult(watch.Elapsed));
            }
            catch (Exception ex)
            {
                _logger.Error("{0}, {1}. Message:{2}", deviceInfo, streamInfo, ex.Message);
                return new CurrentStreamInfoResult(new TaskExecuteResult(watch.Elapsed, ex.Message));
            }
            finally
            {
                watch.Stop();
            }
        }

        /// <summary>
        /// The device lists its streams main first, then the extra streams in order.
        /// </summary>
        private static AvStreamParam GetStreamParam(int sessionId, StreamTypes streamType)
        {
            // The SDK fills the default-initialised struct through the ref parameter, and its
            // AvStreamParams array is indexed by ToStreamIndex: Extra2 gives index 2, the third
            // entry.
            var allAvStreamParam = default(AllAvStreamParam);
            SunellClient.GetAllAvStreamParam(sessionId, ref allAvStreamParam);
            return allAvStreamParam.AvStreamParams[ToStreamIndex(streamType)];
        }

        /// <summary>
        /// Maps the plug-in's four stream types to positions 0 to 3; any other value throws
        /// ArgumentOutOfRangeException with the parameter-not-exist message.
        /// </summary>
        internal static int ToStreamIndex(StreamTypes streamType)
        {
            switch (streamType)
            {
                case StreamTypes.Main:
                    return 0;
                case StreamTypes.Extra:
                    return 1;
                case StreamTypes.Extra2:
                    return 2;
                case StreamTypes.Extra3:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException(nameof(streamType), streamType, PluginResource.BaseStream_ParamemterStreamNotExist);
            }
        }

        /// <summary>
        /// All three H.264 variants collapse to H264; any encoder not listed, audio encoders
        /// included, gives Unknown.
        /// </summary>
        internal static VideoEncodeModes ToVideoEncodeMode(SunellEncoderType encoderType)
        {
            switch (encoderType)
            {
                case SunellEncoderType.Mpeg4:
                    return VideoEncodeModes.MPEG4;
                case SunellEncoderType.MJpeg:
                    return VideoEncodeModes.MJPEG;
                case SunellEncoderType.H264:
                case SunellEncoderType.H264Main:
                case SunellEncoderType.H264High:
                    return VideoEncodeModes.H264;
                default:
                    return VideoEncodeModes.Unknown;
            }
        }

        /// <summary>
        /// Only the six listed audio encoders map to a mode; video encoders and unlisted values
        /// give Unknown.
        /// </summary>
        internal static AudioEncodeModes ToAudioEncodeMode(SunellEncoderType encoderType)
        {
            switch (encoderType)
            {
                case SunellEncoderType.G711Alaw:
                    return AudioEncodeModes.G711a;
                case SunellEncoderType.G711Ulaw:
                    return AudioEncodeModes.G711u;
                case SunellEncoderType.G722:
                    return AudioEncodeModes.G722;
                case SunellEncoderType.G726:
                    return AudioEncodeModes.G726;
                case SunellEncoderType.Amr:
                    return AudioEncodeModes.Amr;
                case SunellEncoderType.RawPcm:
                    return AudioEncodeModes.Pcm;
                default:
                    return AudioEncodeModes.Unknown;
            }
        }

        /// <summary>
        /// Runs on an SDK thread; the frame buffer belongs to the SDK and is copied before it is
        /// passed on. Exceptions are logged so none reaches native code.
        /// </summary>
        private int AvDataCallBack(int nHandle, ref AvFrameData avFrameData, IntPtr userData)
        {
            try
            {
                // The size comes from DataLength. A length of zero yields an empty frame; a
                // negative length throws here, the catch logs it, and that frame is dropped.
                var data = new byte[avFrameData.DataLength];
                Marshal.Copy(avFrameData.Data, data, 0, avFrameData.DataLength);
                SendNewFrame(data);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
            // Always returns 0, whether the frame was forwarded or dropped.
            return 0;
        }
    }
}
