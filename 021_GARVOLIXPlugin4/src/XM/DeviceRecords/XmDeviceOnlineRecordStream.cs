/*
 * Plays back a time range of a device recording through the XM SDK and pushes the raw packets into
 * the core stream. StartInternal builds the search window, creates the two callback delegates once
 * and keeps the returned playback handle. The data callback forwards packets only for that handle.
 * The position callback reports progress as a percentage and stops playback at the end marker.
 * Stop and speed changes act only while the handle is non-zero. Every operation logs an exception
 * and returns it inside its result instead of throwing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.Plugin4.XM.DeviceRecords
{
    class XmDeviceOnlineRecordStream : BaseDeviceOnlineRecordStream<int>, IXmDeviceOnlineRecordStream
    {
        /// <summary>
        /// Kept in fields so the delegates given to the SDK stay reachable while it can still call
        /// them.
        /// </summary>
        fDownLoadPosCallBack _cbDownloadPosCallBack;
        fRealDataCallBack_V2 _realDataCallBackV2;

        /// <summary>
        /// Handle returned by PlayBackByTimeV2; 0 means nothing is playing, and StopPlay resets it
        /// to 0.
        /// </summary>
        int _playbackId;

        protected override StartDeviceOnlineRecordResult StartInternal(int sessionId, StartDeviceOnlineRecordInfo downloadedInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {

                // Channel and time window come from the request, with the times converted by
                // explicit casts to H264DvrTime; no window handle is passed.
                var findInfo = new H264DvrFindinfo()
                {
                    nChannelN0 = downloadedInfo.ChannelNumber,
                    hWnd = IntPtr.Zero,
                    startTime = (H264DvrTime)downloadedInfo.Start,
                    endTime = (H264DvrTime)downloadedInfo.Stop
                };

                // Created lazily once, so repeated starts hand the SDK the same delegate
                // instances.
                if (_realDataCallBackV2 == null)
                {
                    _realDataCallBackV2 = RealDataCallBackV2;
                }

                if (_cbDownloadPosCallBack == null)
                {
                    _cbDownloadPosCallBack = DownloadPosCallBack;
                }

                // The returned handle is what RealDataCallBackV2 compares incoming packets
                // against.
                _playbackId = XmClient.PlayBackByTimeV2(sessionId, ref findInfo, _cbDownloadPosCallBack, _realDataCallBackV2, 1);

                var result = new TaskExecuteResult(stopwatch.Elapsed);
                // The success result carries _guidStream so the caller can attach to the frames;
                // the failure result below omits it.
                return new StartDeviceOnlineRecordResult(downloadedInfo, _guidStream, result);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                var result = new TaskExecuteResult(stopwatch.Elapsed, exception.Message);
                return new StartDeviceOnlineRecordResult(downloadedInfo, result);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        protected override StopDeviceOnlineRecordResult StopInternal(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // Without an active handle, stop does nothing and still reports success.
                if (_playbackId != 0)
                {
                    StopPlay();
                }

                var result = new TaskExecuteResult(stopwatch.Elapsed);
                return new StopDeviceOnlineRecordResult(stopInfo, result);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                var result = new TaskExecuteResult(stopwatch.Elapsed, exception.Message);
                return new StopDeviceOnlineRecordResult(stopInfo, result);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        protected override SpeedDeviceOnlineRecordResult SetSpeedInternal(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                // With no playback running, the speed request is skipped but still reported as
                // successful; the flag selects NormalForward or NormalBackward.
                if (_playbackId != 0)
                {
                    if (speedInfo.IsIncreaseSpeed)
                    {
                        XmClient.PlayBackControl(_playbackId, SdkPlayBackAction.NormalForward, 2);
                    }
                    else
                    {
                        XmClient.PlayBackControl(_playbackId, SdkPlayBackAction.NormalBackward, 2);
                    }
                }

                var result = new TaskExecuteResult(stopwatch.Elapsed);
                return new SpeedDeviceOnlineRecordResult(speedInfo, result);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.Message);
                var result = new TaskExecuteResult(stopwatch.Elapsed, exception.Message);
                return new SpeedDeviceOnlineRecordResult(speedInfo, result);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Packets from any other playback handle are rejected, including every packet once
        /// StopPlay has reset the handle to 0.
        /// </summary>
        bool RealDataCallBackV2(int realHandle, IntPtr buffer, uint user)
        {
            if (realHandle != _playbackId)
            {
                return false;
            }

            var receivedInfo = (PacketInfoEx)Marshal.PtrToStructure(buffer, typeof(PacketInfoEx));
            // Copies dwPacketSize bytes from pPacketBuffer into a new managed array for
            // SendNewFrame; an empty packet is skipped but still returns true.
            if (receivedInfo.dwPacketSize > 0)
            {
                var pressData = new byte[receivedInfo.dwPacketSize];
                Marshal.Copy(receivedInfo.pPacketBuffer, pressData, 0, (int)receivedInfo.dwPacketSize);
                SendNewFrame(pressData);
            }

            return true;
        }

        private void DownloadPosCallBack(int playHandle, int totalSize, int downloadSize, int user)
        {
            // A zero total or downloaded size is ignored, which also keeps the division below from
            // hitting zero.
            if (totalSize == 0 || downloadSize == 0)
            {
                return;
            }

            // -1 marks the end of the downloaded range, so playback is stopped.
            if (downloadSize == -1)
            {
                //цикл окнчен
                StopPlay();
                return;
            }

            // Computed in long because downloadSize * 100 overflows int above about 21 million;
            // for example 500 of 2000 gives 25.
            var progress = (int)((long)downloadSize * 100 / totalSize);

            // An out-of-range value is scaled down by 1024: 2000 of 10 gives 20000, which becomes
            // 19.
            if (progress > 100)
            {
                progress /= 1024;
            }

            ProgressReceive((uint)progress);
        }

        /// <summary>
        /// Safe to call repeatedly; it returns early once the handle is 0, and after it runs Stop
        /// and speed calls become no-ops.
        /// </summary>
        void StopPlay()
        {
            if (_playbackId == 0)
            {
                return;
            }
            XmClient.StopPlayBack(_playbackId);
            _playbackId = 0;
        }
    }
}
