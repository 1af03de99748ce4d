/*
 * Downloads a device recording for a time range into a file and reports progress. StartInternal
 * creates the watchdog timer and progress delegate if absent, starts the download and arms the
 * watchdog. Each SDK progress callback re-arms it, so 20 seconds without a callback stops the
 * download and reports failure. The callback also ends the download on cancellation or when the
 * SDK signals the end with uint.MaxValue. StopDownload clears the download id and disposes the
 * timer, so the next start creates a new one.
 */
namespace GARVOLIX.Plugin1.Dahua.DeviceRecords
{
    using System;
    using System.Diagnostics;
    using System.Threading;

    using GARVOLIX.PluginCore.Base.DeviceRecords;
    using GARVOLIX.PluginCore.Info.DeviceRecords;
    using GARVOLIX.PluginCore.Results;
    using GARVOLIX.PluginCore.Results.DeviceRecords;
    using GARVOLIX.SdkWrapper.Dahua;

    internal class DahuaDeviceExportRecordStream
        : BaseDeviceExportRecordStream<int>, IDahuaDeviceExportRecordStream
    {
        /// <summary>
        /// Milliseconds. The watchdog fires once after this quiet period, and the log message
        /// divides by 1000 to show seconds.
        /// </summary>
        private const int WatchdogInterval = 20000;

        /// <summary>
        /// Kept in a field so the delegate passed to the SDK stays alive for the whole download.
        /// </summary>
        private FTimeDownloadPosCallBack _cbTimeDownloadPosCallBack;
        private Timer _watchdogTimer;
        private int _downloadId;
        /// <summary>
        /// Counts progress callbacks so that only every 1000th one is logged.
        /// </summary>
        private int _callbackCounter;

        protected override StartDeviceExportRecordResult StartInternal(int sessionId, StartDeviceExportRecordInfo downloadedInfo, CancellationToken token)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                if (_watchdogTimer == null)
                {
                    // Created disarmed, with infinite due time. ResetWatchdog arms it only after
                    // the download has started.
                    _watchdogTimer = new Timer(Watchdog, null, Timeout.Infinite, Timeout.Infinite);
                }

                if (_cbTimeDownloadPosCallBack == null)
                {
                    _cbTimeDownloadPosCallBack = TimeDownloadPosCallBack;
                }

                _downloadId = DhClient.DownloadByTime(sessionId, downloadedInfo.ChannelNumber, (NetTime)downloadedInfo.Start, (NetTime)downloadedInfo.Stop, downloadedInfo.FilePath, _cbTimeDownloadPosCallBack);

                // A zero download id means the SDK did not start. Failure is returned without
                // throwing, and the watchdog stays disarmed.
                if (_downloadId == 0)
                {
                    TaskExecuteResult res = new TaskExecuteResult(sw.Elapsed, false, PluginResource.DownloadNotStarted);
                    return new StartDeviceExportRecordResult(downloadedInfo, res);
                }

                ResetWatchdog();

                TaskExecuteResult r = new TaskExecuteResult(sw.Elapsed);
                return new StartDeviceExportRecordResult(downloadedInfo, r);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                TaskExecuteResult res = new TaskExecuteResult(sw.Elapsed, ex.Message);
                return new StartDeviceExportRecordResult(downloadedInfo, res);
            }
            finally
            {
                sw.Stop();
            }
        }

        /// <summary>
        /// Restarts the one-shot countdown. The field is read with Volatile because StopDownload
        /// can clear it, for example from the watchdog's timer callback. A timer disposed between
        /// the read and Change throws ObjectDisposedException, which is ignored.
        /// </summary>
        private void ResetWatchdog()
        {
            var timer = Volatile.Read(ref _watchdogTimer);
            if (timer == null)
            {
                return;
            }

            try
            {
                timer.Change(WatchdogInterval, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Runs on a timer thread when no progress callback arrived within the interval.
        /// </summary>
        private void Watchdog(object state)
        {
            _logger.Error(PluginResource.DownloadTimeoutTimed, WatchdogInterval / 1000);
            StopDownload();
            DownloadCompleted(false);
        }

        private void TimeDownloadPosCallBack(int playhandle, uint totalsize, uint downloadedsize, int index, NetRecordFileInfo netrecordfileinfo, IntPtr userdata)
        {
            // The post-increment compares the old value. The log therefore fires on the 1000th
            // callback, and the counter then restarts from zero.
            if (_callbackCounter++ == 999)
            {
                _logger.Info(PluginResource.DownloadGoes, downloadedsize, totalsize);
                _callbackCounter = 0;
            }

            // Re-arms the watchdog before checking cancellation or completion.
            ResetWatchdog();

            if (_token.IsCancellationRequested)
            {
                StopDownload();
                DownloadCompleted(false);
                return;
            }

            // uint.MaxValue in the downloaded size is the completion signal, reported as success.
            if (downloadedsize == uint.MaxValue)
            {
                StopDownload();
                DownloadCompleted(true);
                return;
            }

            // Multiplies in ulong before dividing, so a large downloaded size does not wrap the
            // product.
            ProgressReceive((uint)((ulong)downloadedsize * 100 / totalsize));
        }

        /// <summary>
        /// Does nothing once the id is zero, so a second stop after the id was cleared makes no SDK
        /// call.
        /// </summary>
        private void StopDownload()
        {
            if (_downloadId == 0)
            {
                return;
            }

            DhClient.StopDownload(_downloadId);
            _downloadId = 0;
            _watchdogTimer.Dispose();
            _watchdogTimer = null;
        }
    }
}
