/*
 * Downloads a device recording for one channel and time range into a local file through the XM
 * SDK, reports progress from the SDK's position callback, and stops on completion, cancellation or
 * silence. StartInternal builds the search window, creates the watchdog timer and callback
 * delegate if they are missing, starts the download and arms the watchdog. Each callback rearms
 * the watchdog, so the watchdog fires only after 20 seconds with no callback; it then stops the
 * download and reports failure. StopDownload runs on a background task, clears the download id and
 * disposes the timer, so the next StartInternal creates a fresh one.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.Plugin4.XM.DeviceRecords
{
    internal class XmDeviceExportRecordStream : BaseDeviceExportRecordStream<Int32>, IXmDeviceExportRecordStream
    {
        /// <summary>
        /// Milliseconds without a progress callback before the watchdog fires, so 20000 gives 20
        /// seconds.
        /// </summary>
        private const Int32 WatchdogInterval = 20000;
        private Timer _watchdogTimer;

        private Int32 _downloadId;
        /// <summary>
        /// Kept in a field so the delegate handed to the SDK stays referenced while native code may
        /// still call it.
        /// </summary>
        private fDownLoadPosCallBack _cbDownloadPosCallBack;

        /// <summary>
        /// Counts callbacks so progress is logged only once per 1000 calls.
        /// </summary>
        private Int32 _callbackCounter;

        protected override StartDeviceExportRecordResult StartInternal(Int32 sessionId, StartDeviceExportRecordInfo downloadedInfo, CancellationToken token)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            try
            {
                var findInfo = new H264DvrFindinfo
                    {
                        nChannelN0 = downloadedInfo.ChannelNumber,
                        startTime = (H264DvrTime) downloadedInfo.Start,
                        endTime = (H264DvrTime) downloadedInfo.Stop
                    };

                if (_watchdogTimer == null)
                {
                    // Created disarmed; ResetWatchdog sets the actual due time.
                    _watchdogTimer = new Timer(Watchdog, null, Timeout.Infinite, Timeout.Infinite);
                }

                if (_cbDownloadPosCallBack == null)
                {
                    _cbDownloadPosCallBack = DownloadPosCallBack;
                }

                var byteFile = new StringBuilder(downloadedInfo.FilePath);
                const int iStreamType = 1;
                // The returned id identifies this download for GetDownloadPos, StopGetFile and the
                // zero checks in the callback.
                _downloadId = XmClient.GetFileByTimeV2(sessionId, ref findInfo, byteFile, false, _cbDownloadPosCallBack, iStreamType, null);


                // A negative position makes it stop the download at once, yet the method still
                // goes on to report a started result.
                if (XmClient.GetDownloadPos(_downloadId) < 0)
                {
                    StopDownload();
                }

                // If StopDownload's task has already nulled or disposed the timer, ResetWatchdog
                // returns or swallows the ObjectDisposedException.
                ResetWatchdog();

                // Only the start is reported here; completion is signalled later through
                // DownloadCompleted.
                var executeResult = new TaskExecuteResult(TimeSpan.Zero);
                return new StartDeviceExportRecordResult(downloadedInfo, executeResult);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);

                var executeResult = new TaskExecuteResult(stopWatch.Elapsed, ex.Message);
                return new StartDeviceExportRecordResult(downloadedInfo, executeResult);
            }
            finally
            {
                stopWatch.Stop();
            }
        }

        private void ResetWatchdog()
        {
            // Copied to a local because StopDownload nulls the field from another thread.
            var timer = _watchdogTimer;
            if (timer == null)
            {
                return;
            }

            try
            {
                // One-shot: no period, so the timer fires once unless rearmed by the next
                // callback.
                timer.Change(WatchdogInterval, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Watchdog(object state)
        {
            // Logs the timeout in seconds, 20000/1000 = 20.
            _logger.Error(PluginResource.XmDeviceExportRecordStream_DownloadTimeoutTimedOut, WatchdogInterval/1000);
            StopDownload();

            DownloadCompleted(false);
        }

        private void DownloadPosCallBack(Int32 playHandle, Int32 totalSize, Int32 downloadSize, Int32 user)
        {
            // Post-increment means the comparison sees 999 on the 1000th call, which logs and
            // restarts the count.
            if (_callbackCounter++ == 999)
            {
                _logger.Info(PluginResource.XmDeviceExportRecordStream_DownloadGoes, downloadSize, totalSize);
                _callbackCounter = 0;
            }

            // Rearmed before the early returns, so even empty callbacks keep the watchdog quiet.
            ResetWatchdog();

            // Zero values carry no usable progress and would make the division below fail when
            // totalSize is 0.
            if (_downloadId == 0 || totalSize == 0 || downloadSize == 0)
            {
                return;
            }

            // A downloadSize of -1 or a cancelled token ends the download as completed.
            if (downloadSize == -1 || _token.IsCancellationRequested)
            {
                DownloadCompleted(true);
                StopDownload();
                return;
            }

            // The long cast keeps downloadSize*100 from overflowing Int32, e.g. 30,000,000*100; 50
            // of 200 gives 25.
            var downloadPercent = (int)((long)downloadSize*100/totalSize);
            if (downloadPercent > 100)
            {
                // A result above 100 is divided by 1024, e.g. 102400 becomes 100.
                downloadPercent = downloadPercent/1024;
            }

            ProgressReceive((UInt32) downloadPercent);
        }

        public void StopDownload()
        {
            // Returns before the stop finishes; the work runs on a thread-pool task.
            Task.Factory.StartNew(() =>
                {
                    if (_downloadId == 0)
                    {
                        return;
                    }

                    try
                    {
                        XmClient.StopGetFile(_downloadId);
                    }
                    catch (GarvolixVssSdkWrapperException)
                    {
                    }

                    // Zeroing the id makes later StopDownload calls and callbacks return early.
                    _downloadId = 0;

                    _watchdogTimer.Dispose();
                    _watchdogTimer = null;
                });
        }
    }
}
