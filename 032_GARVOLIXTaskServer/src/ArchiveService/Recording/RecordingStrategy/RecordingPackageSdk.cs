/*
 * Records a channel through the vendor SDK. StartNewStream asks the IVendorFactory to start a
 * stream that delivers frames to a StreamObserverProxy, and its handler writes each frame to the
 * output stream and restores the data timeout. StopCurrentStream sends an asynchronous stop
 * request and is guarded by _isStopping, so it sends one request per start. The check loop tries
 * to create the file while waiting for data. When frames stop for _timeout seconds, it waits,
 * lengthens the timeout by one second up to 60, and asks for a restart with unsubscribe. Stream
 * parameters are fetched asynchronously and retried after a failure.
 */
using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Streams;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results.Streams;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains.Factory;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    internal class RecordingPackageSdk : RecordingPackageAbstractStrategy
    {
        #region Fields

        /// <summary>
        /// Starting timeout in seconds from the server parameters; every received frame restores
        /// _timeout to this value.
        /// </summary>
        private readonly int _timeoutInit = ServerNodeParameters.Instance.ServerParameters.RecordService_Timeout;
        protected readonly StreamObserverProxy _streamObserverProxy;
        protected readonly IVendorFactory _vendor = IoCServiceServer.Instance.Get<IVendorFactory>();
        /// <summary>
        /// Volatile because the frame handler resets it while the check path increases it.
        /// </summary>
        private volatile int _timeout;

        #endregion

        #region Constructor

        public RecordingPackageSdk(RecordingPackageStrategyParams strategyParams) : base(strategyParams)
        {
            _timeout = _timeoutInit;
            _streamObserverProxy = new StreamObserverProxy();
            _streamObserverProxy.OnReceiveNewFrame += StreamObserverProxy_OnReceiveNewFrame;
        }

        #endregion

        private void StreamObserverProxy_OnReceiveNewFrame(object sender, ReceiveNewFrameEventArgs e)
        {
            // Any frame ends the back-off that IncrementalTimeout built up.
            _timeout = _timeoutInit;
            WriteToOutputStream(e.Buffer);
        }

        protected override StartStreamInfo StartNewStream(MarshalChannel mChannel)
        {
            // Re-arms the guard in StopCurrentStream for this start.
            _isStopping = false;
            var streamType = (MarshalStreamTypes) mChannel.RecordSettings.RecordStreamType;
            var startStreamInfo = mChannel.CoupledDevice.ToStartStreamInfo(mChannel.ChannelNumber, streamType, mChannel.IsEnableAudio);

            try
            {
                WriteMessage(Resource.RecordingPackageSdk_SubscribeToReceiveFlow,
                    mChannel.CoupledDevice.Name,
                    mChannel.Name,
                    mChannel.RecordSettings.RecordStreamType);

                StartStreamResult res = _vendor.StartStream(mChannel.CoupledDevice.VendorId, startStreamInfo,
                    _streamObserverProxy, _tokenSource);

                // A failed start is only recorded; startStreamInfo is still returned.
                if (!res.ExecuteResult.IsSuccess)
                    SetErrorAndWriteMessage(res.ExecuteResult.Error);
            }
            catch (Exception e)
            {
                SetErrorAndWriteMessage(TaskServerResources.ErrorPackageRecord,
                    _channel.CoupledDevice.Guid,
                    _channel.ChannelNumber,
                    e.Message + Resource.RecordingPackageSdk_StartRecording + e.StackTrace);
            }

            return startStreamInfo;
        }

        protected override void StopCurrentStream(MarshalChannel mChannel, StartStreamInfo startStreamInfo = null)
        {
            try
            {
                if (_isStopping)
                    return;
                _isStopping = true;

                WriteMessage(Resource.RecordingPackageSdk_UnsubscribeFromReceivingStream,
                    mChannel.CoupledDevice.Name,
                    mChannel.Name,
                    mChannel.RecordSettings.RecordStreamType);

                var streamType = (MarshalStreamTypes) mChannel.RecordSettings.RecordStreamType;

                // Reuses the device and stream info from the start when it is given; otherwise the
                // info is rebuilt from the channel.
                var stopStreamInfo = startStreamInfo != null
                    ? new StopStreamInfo(startStreamInfo.DeviceInfo, startStreamInfo.StreamInfo)
                    : mChannel.CoupledDevice.ToStopStreamInfo(mChannel.ChannelNumber, streamType, mChannel.IsEnableAudio);
                // The stop is not awaited, so the method returns before the stream has stopped.
                _vendor.StopStreamAsync(mChannel.CoupledDevice.VendorId, stopStreamInfo, _streamObserverProxy, null);
            }
            catch (Exception e)
            {
                SetErrorAndWriteMessage(e.Message);
            }
        }

        public override void StartFlush(DateTime dateStartEvent, bool writeOnDisk = true)
        {
            // Opens the file with no header and passes writeOnDisk through.
            if (!IsError && !_outputStream.IsFlushing &&
                _outputStream.StartFlush(dateStartEvent, writeOnDisk, null))
            {
                RaiseRecordThreadStateChanged(true);
                ActionAfterCreateFile(_channel, _outputStream.Path, dateStartEvent);
            }
        }

        public override void StopFlush()
        {
            var path = _outputStream.Path;
            if (_outputStream.StopFlush())
            {
                // Files are always reported as valid, with no size check.
                ActionAfterCloseFile(path, true);
                RaiseRecordThreadStateChanged(false);
            }
        }

        protected override void ReadRecordingThreadParameters(string pathToFile, DateTime startTime)
        {
            // The flag is cleared before the asynchronous request. The continuation sets it again
            // on cancellation, fault, null result or failure, so the next call retries.
            if (!_isNeedReadParameters) return;
            _isNeedReadParameters = false;
            
            var streamType = (MarshalStreamTypes) _channel.RecordSettings.RecordStreamType;
            var currentStream = _channel.CoupledDevice.ToCurrentStreamInfo(_channel.ChannelNumber, streamType, _channel.IsEnableAudio);

            _vendor.GetCurrentStreamInformation(_channel.CoupledDevice.VendorId, currentStream, _tokenSource)
                .ContinueWith(task =>
                {
                    if (task.IsCanceled || task.IsFaulted || task.Result == null)
                    {
                        _isNeedReadParameters = true;
                        return;
                    }

                    var res = task.Result;
                    var param = res.Parameters;

                    if (!res.ExecuteResult.IsSuccess)
                    {
                        _isNeedReadParameters = true;

                        _loggerImp.Error(TaskServerResources.ErrorGettingStreamParameters,
                            _channel.CoupledDevice.Guid,
                            _channel.ChannelNumber,
                            res.ExecuteResult.Error,
                            param.EncodeMode,
                            param.FrameRate);
                        return;
                    }

                    var startedParams = new RecordingStartedParams(_channel.Guid,
                        _channel.CoupledDevice.Vendor.Id, pathToFile,
                        startTime, param.FrameRate, (MarshalObjects.Marshal.Archive.MarshalEncodeModes) param.EncodeMode, (MarshalObjects.Marshal.Archive.MarshalAudioEncodeModes) param.AudioEncodeMode);
                    // Parameters are published only on success.
                    RaiseOnRecordThreadParamsChanged(startedParams);
                }, _tokenSource.Token);
        }

        protected override StateCheckRecording CheckCustomWaitDataGetting(MarshalChannel mChannel,
            StartStreamInfo startStreamInfo, CancellationToken token, DateTime now)
        {
            // Up to 21 passes of 50 ms each, about 1.05 s of sleeping, unless a file is created
            // first. At least one pass runs even when already recording.
            WaitThreadFromDevice(mChannel, 20, 50, token);
            // With _timeout at 10, ten seconds without a written frame triggers the restart.
            if (now - _lastWriteFrameDate >= TimeSpan.FromSeconds(_timeout) && IsRecording)
            {
                _tokenSource.Token.ThrowIfCancellationRequested();
                _loggerImp.Debug(Resource.RecordingPackageSdk_RecordingStoppedByTimeout, _channel.Name,
                    _lastWriteFrameDate, now);
                IsRecording = false;
                TimeoutBeforeStarted();
                IncrementalTimeout();
                // Unlike the RTSP strategy, this asks for an unsubscribe as well.
                return StateCheckRecording.NeedStartAndUnSubscribe;
            }
            return StateCheckRecording.Continue;
        }

        protected override void ContinueWriteNewPackage(MarshalChannel mChannel)
        {
            // A new package is just a close and reopen, because no header is needed.
            StopNewPackage();
            StartNewPackage(mChannel);
        }

        protected override void TimeoutBeforeStarted()
        {
            _loggerImp.Debug(Resource.RecordingPackageSdk_TimeoutBeforeStartingToReceiveThread, _timeout);
            // The event is never set, so this is a sleep of _timeout seconds that ends early only
            // by cancellation, which throws.
            var waitHandle = new ManualResetEventSlim();
            waitHandle.Wait(TimeSpan.FromSeconds(_timeout), _tokenSource.Token);
        }

        protected override void IncrementalTimeout()
        {
            // Capped at 60: 58 becomes 59, then 60, and stays there.
            if (_timeout >= 60) return;
            _timeout++;
            _loggerImp.Debug(Resource.RecordingPackageSdk_IncreasedThreadWaitTimeoutCounter, _timeout);
        }

        protected override int GetTimeout()
        {
            return _timeout;
        }

        protected override void DisposeInternal()
        {
            try
            {
                // Detaches the frame handler; any exception is ignored.
                _streamObserverProxy.OnReceiveNewFrame -= StreamObserverProxy_OnReceiveNewFrame;
            }
            catch
            {
                // ignored
            }
        }

        #region Private functions

        private void WaitThreadFromDevice(MarshalChannel mChannel, int maxTryCount, int delayBeetwenTry,
            CancellationToken token)
        {
            var iterator = 0;

            do
            {
                if (iterator > maxTryCount)
                    break;

                token.ThrowIfCancellationRequested();
                // Once StartNewPackage succeeds, the flag is cleared so the file is created only
                // once, and waiting stops.
                if (_isNeedCreateFile && StartNewPackage(mChannel))
                {
                    _isNeedCreateFile = false;
                    break;
                }

                Thread.Sleep(delayBeetwenTry);
                iterator++;
            } while (!IsRecording);
        }

        #endregion
    }
}
