/*
 * Downloads a recorded interval from a device into a local file and reports progress by polling.
 * StartInternal resolves the SDK channel, opens the download with GetFileByTime_V40, starts it and
 * arms a one-shot timer. DownloadPositionCallback then reads the download position, reporting
 * progress and re-arming the timer every 500 ms while the position is below 100. Polling ends when
 * the position reaches 100, the device reports an error, or cancellation is requested. The handle
 * in _fileHandle is shared between the starting thread and the timer callbacks, and StopDownload
 * clears it before stopping the SDK download, so a later callback finds it reset and returns.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.Plugin2.HikVision.Helpers;

namespace GARVOLIX.Plugin2.HikVision.DeviceRecords
{
    internal class HikVisionDeviceExportRecordStream : BaseDeviceExportRecordStream<HikSessionId>, IHikVisionDeviceExportRecordStream
    {
        /// <summary>
        /// -1 marks "no active download" for the handle, and is also passed to the timer as its due
        /// time and period, which leaves the timer disabled.
        /// </summary>
        private const int InitialFileHandle = -1;
        private const int FilePositionTimerDueTime = 500;
        private readonly IChannelNumberConverter _channelConverter;
        private Timer _downloadPositionTimer;
        private int callbackCounter;
        /// <summary>
        /// Volatile because timer callbacks run on thread-pool threads and must see the value
        /// written by StartInternal and StopDownload.
        /// </summary>
        private volatile int _fileHandle = InitialFileHandle;

        public HikVisionDeviceExportRecordStream(IChannelNumberConverter channelConverter)
        {
            _channelConverter = channelConverter;
        }

        protected override StartDeviceExportRecordResult StartInternal(HikSessionId sessionId, StartDeviceExportRecordInfo downloadedInfo, CancellationToken token)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                var netDvrPlayCond = new NetDvrPlayCond
                {
                    channel = (uint)_channelConverter.ToSdkDeviceChannelNumber(downloadedInfo.DeviceInfo.Guid, downloadedInfo.ChannelNumber),
                    startTime = (NetDvrTime)downloadedInfo.Start,
                    stopTime = (NetDvrTime)downloadedInfo.Stop,
                    drawFrame = 0
                };

                // The handle is stored before playback starts so that the timer callback has
                // something to poll.
                _fileHandle = HikClient.GetFileByTime_V40((int)sessionId, downloadedInfo.FilePath, netDvrPlayCond);

                HikClient.PlayBackControl_V40(_fileHandle, PlayBackCode.Start);

                if (_downloadPositionTimer == null)
                {
                    // Created once with both times at -1 so it stays idle; later starts reuse the
                    // same timer.
                    _downloadPositionTimer = new Timer(DownloadPositionCallback, null, InitialFileHandle, InitialFileHandle);
                }
                // One-shot: the timer fires once after 500 ms with no period, and the callback
                // re-arms it itself, so callbacks never overlap.
                _downloadPositionTimer.Change(FilePositionTimerDueTime, InitialFileHandle);

                var taskResult = new TaskExecuteResult(TimeSpan.Zero);
                // The success result carries TimeSpan.Zero as its duration; only the failure path
                // reports sw.Elapsed.
                return new StartDeviceExportRecordResult(downloadedInfo, taskResult);
            }
            catch (Exception e)
            {
                // Any exception from the channel lookup or the SDK calls becomes a failed result
                // with the elapsed time and message instead of propagating.
                _logger.Error(e.Message);
                var failResult = new TaskExecuteResult(sw.Elapsed, e.Message);
                return new StartDeviceExportRecordResult(downloadedInfo, failResult);
            }
            finally
            {
                sw.Stop();
            }

        }

        private void DownloadPositionCallback(object state)
        {
            // On cancellation the download is stopped and reported as completed with true;
            // StopDownload resets the handle, so the check below then returns.
            if (_token.IsCancellationRequested)
            {
                StopDownload();
                DownloadCompleted(true);
            }

            // Also returns when a callback fires after the download has already been stopped.
            if (_fileHandle == InitialFileHandle)
                return;

            int downloadPosition;
            try
            {
                downloadPosition = HikClient.GetDownloadPos(_fileHandle);
            }
            catch (Exception e)
            {
                // The wrapper throws on the SDK's -1; it is handled below as a failed download.
                _logger.Error(e.Message);
                downloadPosition = -1;
            }
            switch (downloadPosition)
            {
                // Download completed
                case 100:
                    _logger.Info(PluginResource.LoadingComplete, downloadPosition);
                    StopDownload();
                    DownloadCompleted(true);
                    break;
                // Network error (net disconnected or download data error)
                case 200:
                    _logger.Error(PluginResource.ErrorLoading);
                    StopDownload();
                    DownloadCompleted(false);
                    break;
                default:
                    // Negative values are reported as a failed download; other values outside 0 to
                    // 100 and other than 200 do not re-arm the timer, so polling ends without a completion report.
                    if (downloadPosition >= 0 && downloadPosition < 100)
                    {
                        ProgressReceive((uint)downloadPosition);
                        _downloadPositionTimer.Change(FilePositionTimerDueTime, InitialFileHandle);    // Timer run again.
                   
                        // Post-increment compares the old value, so the log is written when the
                        // counter was 30, on the 31st progress callback, and then the count
                        // restarts at 0. At 500 ms per poll that is one progress log about every
                        // 15.5 seconds.
                        if (callbackCounter++ == 30)
                        {
                            _logger.Info(PluginResource.DownloadGoes, downloadPosition);
                            callbackCounter = 0;
                        }
                    }
                    else if (downloadPosition < 0)
                    {
                        _logger.Error(PluginResource.ErrorLoading);
                        StopDownload();
                        DownloadCompleted(false);
                    }
                    break;
            }
        }

        private void StopDownload()
        {
            if (_fileHandle == InitialFileHandle)
                return;

            // The field is cleared before StopGetFile so that a concurrent timer callback sees -1
            // and returns instead of polling a handle that is being closed; a second call does
            // nothing.
            int fileHandle = _fileHandle;
            _fileHandle = InitialFileHandle;
            HikClient.StopGetFile(fileHandle);

        }
    }
}
