/*
 * Records a channel over RTSP: it starts a relay streamer for the channel, gets a shared
 * RtspRecorder for the relay link from RecordingPoolRtsp, and writes what the recorder delivers
 * into the base class output stream. StartNewStream starts the streamer and recorder and
 * subscribes RealDataCallBack and ReceiveHeaderCallback. StopCurrentStream stops the recorder,
 * detaches the handlers and disposes the streamer. Files open on header data. While
 * _isNeedWriteNewStream is set, the next header packet is kept in headerBuffer and the package is
 * restarted. Otherwise StartFlush asks the recorder for a header, which arrives in
 * ReceiveHeaderCallback and opens the output file. Full-sized data packets are joined in
 * _packetBuffer before they are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Retranslator.Factory.Online;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    internal class RecordingPackageRtsp : RecordingPackageAbstractStrategy
    {
        /// <summary>
        /// Upper bound in bytes for joined data, divided by the recorder's buffer size to get
        /// _maxPacketsToConcat; for example, a buffer size of 65536 allows 16 packets to be held.
        /// </summary>
        private const int MaxBufferSize = 1048576;
        /// <summary>
        /// Passed through the pool to the recorder, converted to 10000 milliseconds.
        /// </summary>
        private readonly TimeSpan InternalRecorderTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// GetTimeout reports this as whole seconds, which is 15.
        /// </summary>
        private readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(15);
        /// <summary>
        /// If no frame has been written for this long while recording, CheckCustomWaitDataGetting
        /// asks for a restart.
        /// </summary>
        private readonly TimeSpan WriteTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Gates RealDataCallBack: it is set before the recorder starts and reset before it stops,
        /// so packets arriving during the stop are dropped. Only IsSet is read; nothing waits on
        /// it.
        /// </summary>
        private readonly ManualResetEventSlim _acceptData = new ManualResetEventSlim(true);
        /// <summary>
        /// Holds packets of exactly the recorder's buffer size until CollectFullFrame joins them;
        /// it is cleared when a new header starts a file.
        /// </summary>
        private readonly List<byte[]> _packetBuffer = new List<byte[]>();

        private RtspRecorder _recorder;
        /// <summary>
        /// Volatile because the start and continue paths set it, while the data callback reads it
        /// and clears it.
        /// </summary>
        private volatile bool _isNeedWriteNewStream;
        private string _rtsp;
        private OnlineChannelStreamerByRtsp _streamer;

        private ushort _streamingProxyPort;
        private bool _useTcpBackendRtspStreaming;
        private bool _useTcpForRecord;

        /// <summary>
        /// Start date handed from StartFlush to ReceiveHeaderCallback; DateTime.MinValue means the
        /// callback uses the current time.
        /// </summary>
        private DateTime _dateStartEvent;
        /// <summary>
        /// Header captured while a new stream was needed; StartFlush replays it once and then
        /// clears it.
        /// </summary>
        private byte[] headerBuffer;
        private int headerBufSize;
        private int _maxPacketsToConcat;

        public RecordingPackageRtsp(RecordingPackageStrategyParams strategyParams) : base(strategyParams)
        {
            _streamingProxyPort = strategyParams.StreamingProxyPort;
            _useTcpBackendRtspStreaming = strategyParams.UseTcpBackendRtspStreaming;
            _useTcpForRecord = strategyParams.UseTcpForRecording;
        }

        protected override StartStreamInfo StartNewStream(MarshalChannel mChannel)
        {
            WriteMessage(Resource.RecordingPackageRtsp_SubscribeReceiveFlow,
                mChannel.CoupledDevice.Name,
                mChannel.Name,
                mChannel.RecordSettings.RecordStreamType);

            var device = mChannel.CoupledDevice;
            var cnlSettings = mChannel.RecordSettings;

            var streamType = (MarshalStreamTypes) cnlSettings.RecordStreamType;
            var startStreamInfo = device.ToStartStreamInfo(mChannel.ChannelNumber, streamType, mChannel.IsEnableAudio);

            try
            {
                // A header packet starts a new package at once only when recording constantly or
                // on events.
                _isNeedWriteNewStream = IsWriteConstantly || IsWriteEvent;

                WriteMessage(Resource.RecordingPackageRtsp_RunningStreamRelay,
                    device.Name, mChannel.Name, cnlSettings.RecordStreamType);

                var retranslatorParams = new MarshalObjects.Tasks.Retranslator.RetranslatorId("", Guid.Empty);
                var onlineInfo = new MarshalObjects.Marshal.Retranslator.Nodes.MarshalStartNodeOnlineInfo(
                    device,
                    mChannel, streamType, string.Empty, _streamingProxyPort, _useTcpBackendRtspStreaming);

                _streamer = new OnlineChannelStreamerByRtsp(onlineInfo, retranslatorParams, true);
                var resultStartStreamer = _streamer.Start();
                // Failures here go to the outer catch, which records the error, and
                // startStreamInfo is still returned.
                if (!resultStartStreamer.IsSuccessful)
                    throw new Exception(Resource.RecordingPackageRtsp_CanNotSstartChannelStreamer);

                _rtsp = resultStartStreamer.RtspLink;

                Logger.Debug(Resource.RecordingPackageRtsp_BroadcastLinkRtsp, _rtsp);

                if (string.IsNullOrEmpty(_rtsp) || !_rtsp.Contains("rtsp://"))
                    throw new Exception(Resource.RecordingPackageRtsp_ErrorRequestingRtsp);

                WriteMessage(Resource.RecordingPackageRtsp_CallingStartFunction, _rtsp);

                try
                {
                    // Another channel with the same link may already hold this recorder, and in
                    // that case the timeout and TCP arguments have no effect.
                    _recorder = RecordingPoolRtsp.GetRecord(_rtsp, InternalRecorderTimeout, WriteMessage,
                        _useTcpForRecord);

                    if (_recorder != null)
                    {
                        _recorder.OnReceiveDataCallback += RealDataCallBack;
                        _recorder.OnReceiveHeaderCallback += ReceiveHeaderCallback;

                        // Set before Start so the first packets are not dropped by the gate.
                        _acceptData.Set();

                        WriteMessage(Resource.RecordingPackageRtsp_SubscribingData, _rtsp);

                        // A false Start is only logged; the method returns without an error and
                        // _maxPacketsToConcat is not recomputed.
                        if (!_recorder.Start())
                        {
                            WriteMessage(Resource.RecordingPackageRtsp_StartFunctionCallback, _rtsp);

                            return startStreamInfo;
                        }

                        // Integer division: 1048576 / 4096 = 256 packets. A buffer size above 1
                        // MiB gives 0, so no packet is held and each one is written alone.
                        _maxPacketsToConcat = MaxBufferSize/(int) _recorder.BufferSize;
                    }
                }
                catch (Exception)
                {
                    // The link is copied for the message because the stop and the line after it
                    // clear _rtsp; the new exception then reaches the outer catch.
                    var rtsp = _rtsp;
                    StopCurrentStream(mChannel);
                    _rtsp = null;
                    throw new Exception(string.Format(Resource.RecordingPackageRtsp_FailedCreateInstanceRecord, rtsp));
                }

                WriteMessage(Resource.RecordingPackageRtsp_StartFunctionCallbackRecord, _rtsp);
            }
            catch (Exception e)
            {
                SetErrorAndWriteMessage(TaskServerResources.ErrorPackageRecord,
                    _channel.CoupledDevice.Guid,
                    _channel.ChannelNumber,
                    e.Message + "\n" + Resource.RecordingPackageRtsp_StartRecording + "Stack trace: \n" + e.StackTrace);
            }

            return startStreamInfo;
        }

        protected override void StopCurrentStream(MarshalChannel mChannel, StartStreamInfo startStreamInfo = null)
        {
            try
            {
                // Unsubscribe clears _rtsp when a recorder was held, so a repeated call then does
                // nothing.
                if (!string.IsNullOrEmpty(_rtsp))
                {
                    WriteMessage(Resource.RecordingPackageRtsp_StopRecordingStream, _rtsp);

                    if (_recorder != null)
                    {
                        // The gate is reset before Stop so that data callbacks arriving during the
                        // stop are ignored.
                        _acceptData.Reset();
                        _recorder.Stop();
                    }

                    WriteMessage(Resource.RecordingPackageRtsp_StreamRecordStopped, _rtsp);

                    Unsubscribe();

                    WriteMessage(Resource.RecordingPackageRtsp_Disclaimer, _rtsp);

                    _streamer.Dispose();
                }
            }
            catch (Exception e)
            {
                // Handlers are still detached on failure so the shared recorder stops calling into
                // this instance.
                Unsubscribe();
                SetErrorAndWriteMessage(e.Message);
            }
        }

        protected override StateCheckRecording CheckCustomWaitDataGetting(MarshalChannel mChannel,
            StartStreamInfo startStreamInfo, CancellationToken token, DateTime now)
        {
            // Example: last write at 10:00:00 and now 10:00:05 gives 5 s, which is at least
            // WriteTimeout, so the stream is restarted. Cancellation throws before anything is
            // logged.
            if (now - _lastWriteFrameDate >= WriteTimeout && IsRecording)
            {
                _tokenSource.Token.ThrowIfCancellationRequested();
                _loggerImp.Debug(Resource.RecordingPackageRtsp_RecordingStoppedTimeout, _channel.Name,
                    _lastWriteFrameDate, now);
                IsRecording = false;
                TimeoutBeforeStarted();
                IncrementalTimeout();
                return StateCheckRecording.NeedStartAndSubscribe;
            }
            return StateCheckRecording.Continue;
        }

        protected override int GetTimeout()
        {
            return (int) StartTimeout.TotalSeconds;
        }

        public override void StartFlush(DateTime dateStartEvent, bool writeOnDisk = true)
        {
            // When a header was captured for a new stream, it is replayed directly. In that case
            // dateStartEvent is ignored and the file date becomes the current time. In both
            // branches writeOnDisk is not used.
            if (_isNeedWriteNewStream && headerBuffer != null)
            {
                WriteMessage(Resource.RecordingPackageRtsp_NeedStartNewFile, _rtsp);

                _dateStartEvent = DateTime.MinValue;

                ReceiveHeaderCallback(headerBuffer, headerBufSize);
                headerBuffer = null;
                headerBufSize = 0;
            }
            else
            {
                WriteMessage(Resource.RecordingPackageRtsp_RequestBufferWithFile, _rtsp);

                // The date is stored for the header callback that the request below triggers.
                _dateStartEvent = dateStartEvent;
                if (_recorder != null)
                {
                    try
                    {
                        _recorder.GetFileHeader();
                    }
                    catch (HeaderRequestException e)
                    {
                        // A failed header request stops the whole stream.
                        StopCurrentStream(_channel);
                        WriteMessage(e.Message);
                    }
                }

                WriteMessage(Resource.RecordingPackageRtsp_RequestBufferWithFileCompleted, _rtsp);
            }
        }

        public override void StopFlush()
        {
            // The path is read before StopFlush so the closed file is the one validated and
            // reported.
            var path = _outputStream.Path;
            if (_outputStream.StopFlush())
            {
                // Files rejected by ValidateFile are reported as invalid after they are deleted.
                ActionAfterCloseFile(path, ValidateFile(path));
                RaiseRecordThreadStateChanged(false);
            }
        }

        /// <summary>
        /// Keeps existing files larger than 2048 bytes. A 1500-byte file is deleted and false is
        /// returned; a missing file also gives false.
        /// </summary>
        private static bool ValidateFile(string path)
        {
            var fiLocalCacheFile = new System.IO.FileInfo(path);

            if (fiLocalCacheFile.Exists && fiLocalCacheFile.Length > 2048)
            {
                return true;
            }

            if (fiLocalCacheFile.Exists)
                FileSystemHelper.DeleteFileOrDirectory(path);

            return false;
        }

        protected override void ReadRecordingThreadParameters(string pathToFile, DateTime startTime)
        {
            // Only clears the flag; no stream parameters are read for RTSP.
            if (!_isNeedReadParameters) return;
            _isNeedReadParameters = false;
        }

        protected override void ContinueWriteNewPackage(MarshalChannel mChannel)
        {
            WriteMessage(Resource.RecordingPackageRtsp_RequestNewFile, _rtsp);

            // Makes the next header packet start a new package in RealDataCallBack.
            _isNeedWriteNewStream = true;
            if (_recorder != null)
            {
                try
                {
                    _recorder.WriteFileHeader();
                }
                catch (HeaderRequestException e)
                {
                    StopCurrentStream(mChannel);
                    WriteMessage(e.Message);
                }
            }

            WriteMessage(Resource.RecordingPackageRtsp_HeaderRequestCompleted, _rtsp);
        }

        /// <summary>
        /// Exceptions are logged and not rethrown, so the recorder's callback never sees them.
        /// </summary>
        private void RealDataCallBack(byte[] buffer, int bufSize, bool isHeaderData)
        {
            try
            {
                if (isHeaderData)
                    WriteMessage(Resource.RecordingPackageRtsp_ReceivedHeaderData, _isNeedWriteNewStream,
                        _acceptData.IsSet);

                if (!_acceptData.IsSet)
                    return;

                // A header packet that arrives when no new stream is needed falls through and is
                // written like data.
                if (_isNeedWriteNewStream && isHeaderData)
                {
                    headerBuffer = buffer;
                    headerBufSize = bufSize;

                    WriteMessage(Resource.RecordingPackageRtsp_HeaderData, headerBufSize);

                    // Drops packets held for the previous file.
                    _packetBuffer.Clear();
                    StopNewPackage();
                    StartNewPackage(_channel);
                    _isNeedWriteNewStream = false;

                    // The header went into the file through StartNewPackage, buffered output or
                    // not, so it is not written a second time.
                    return;
                }

                byte[] bytesToWrite;
                // False means the packet is being held for joining.
                if (!CollectFullFrame(buffer, out bytesToWrite)) return;

                WriteToOutputStream(bytesToWrite);
            }
            catch (Exception e)
            {
                WriteMessage(Resource.RecordingPackageRtsp_ExceptionOccurred, _rtsp, e.Message);
            }
        }

        /// <summary>
        /// Packet length comes from the array's length; the bufSize argument of the callback is not
        /// used. Example with a buffer size of 4096 and a limit of 256: full packets are held until
        /// 256 are waiting. The next packet, full or short, is appended to them, giving up to 256 ×
        /// 4096 + 4096 bytes.
        /// </summary>
        private bool CollectFullFrame(byte[] bytes, out byte[] bytesToWrite)
        {
            bytesToWrite = null;

            if (bytes.Length == _recorder.BufferSize && _packetBuffer.Count < _maxPacketsToConcat)
            {
                _packetBuffer.Add(bytes);
                return false;
            }
            else
            {
                // With nothing held, the packet is written as it is, without copying.
                if (_packetBuffer.Count == 0)
                    bytesToWrite = bytes;
                else
                {
                    var countBytesToJoin = _packetBuffer.Sum(item => item.Length);
                    bytesToWrite = new byte[countBytesToJoin + bytes.Length];

                    var shift = 0;
                    foreach (var item in _packetBuffer)
                    {
                        Buffer.BlockCopy(item, 0, bytesToWrite, shift, item.Length);
                        shift += item.Length;
                    }

                    _packetBuffer.Clear();

                    Buffer.BlockCopy(bytes, 0, bytesToWrite, shift, bytes.Length);
                }

                return true;
            }
        }

        private void ReceiveHeaderCallback(byte[] buffer, int bufSize)
        {
            // DateTime.MinValue selects the current time, and the field is reset so each stored
            // date is used only once.
            var dateEvent = _dateStartEvent == DateTime.MinValue ? DateTime.Now : _dateStartEvent;
            _dateStartEvent = DateTime.MinValue;

            var headerBuf = buffer;

            // A file is opened only when there is no error and no flush is running; the header
            // goes to the output stream's StartFlush.
            if (!IsError && !_outputStream.IsFlushing &&
                _outputStream.StartFlush(dateEvent, IsWriteConstantly || IsWriteEvent, headerBuf))
            {
                RaiseRecordThreadStateChanged(true);
                ActionAfterCreateFile(_channel, _outputStream.Path, dateEvent);
            }
        }

        /// <summary>
        /// Does not stop the recorder, which may still serve other holders from the pool. Clearing
        /// _rtsp makes StopCurrentStream skip later calls.
        /// </summary>
        private void Unsubscribe()
        {
            if (_recorder != null)
            {
                _recorder.OnReceiveDataCallback -= RealDataCallBack;
                _recorder.OnReceiveHeaderCallback -= ReceiveHeaderCallback;

                _recorder = null;
                _rtsp = null;
            }
        }
    }
}
