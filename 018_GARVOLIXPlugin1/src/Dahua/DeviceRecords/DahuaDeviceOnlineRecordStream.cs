/*
 * Plays back a device recording for a time range and forwards each raw data block as a frame.
 * StartInternal creates the two delegates if absent, creates a 100 by 100 static window as
 * playback host and starts playback on it. DownloadDataCallBack copies each native block into a
 * new array for SendNewFrame. DownloadPosCallBack reports progress and stops playback when the SDK
 * signals the end with uint.MaxValue. StopPlay and DestroyHost reset the playback id and window
 * handle to zero, so repeated cleanup calls do nothing.
 */
namespace GARVOLIX.Plugin1.Dahua.DeviceRecords
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Threading;

    using GARVOLIX.PluginCore.Base.DeviceRecords;
    using GARVOLIX.PluginCore.DeviceRecords.Helpers;
    using GARVOLIX.PluginCore.Info;
    using GARVOLIX.PluginCore.Info.DeviceRecords;
    using GARVOLIX.PluginCore.Results;
    using GARVOLIX.PluginCore.Results.DeviceRecords;
    using GARVOLIX.SdkWrapper.Dahua;

    internal class DahuaDeviceOnlineRecordStream
        : BaseDeviceOnlineRecordStream<int>, IDahuaDeviceOnlineRecordStream
    {
        /// <summary>
        /// Both delegates are kept in fields so the callbacks given to the SDK stay alive during
        /// playback.
        /// </summary>
        private FRealDataCallBack _cbDownloadDataCallBack;
        private FDownloadPosCallBack _cbDownloadPosCallBack;
        private int _playbackId;
 
        /// <summary>
        /// Window handle passed to the SDK as the playback target. It is IntPtr.Zero when no window
        /// exists.
        /// </summary>
        private IntPtr _hwndHost;

        protected override StartDeviceOnlineRecordResult StartInternal(int sessionId, StartDeviceOnlineRecordInfo downloadedInfo, CancellationToken token)
        {
            var sw = new Stopwatch();
            sw.Start();
                        
            try
            {
                if (_cbDownloadPosCallBack == null)
                {
                    _cbDownloadPosCallBack = DownloadPosCallBack;
                }

                if (_cbDownloadDataCallBack == null)
                {
                    _cbDownloadDataCallBack = DownloadDataCallBack;
                }

                // A new host window is created on each start. No visible style bit is set, so it
                // is not shown.
                _hwndHost = WindowApiHelper.CreateWindowEx(0, "static", "", 0, 0, 0, 100, 100, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0);

                // StopInternal, SetSpeedInternal and StopPlay treat a zero playback id as no
                // active playback.
                _playbackId = DhClient.PlayBackByTimeEx(sessionId, downloadedInfo.ChannelNumber, (NetTime)downloadedInfo.Start, (NetTime)downloadedInfo.Stop, _hwndHost, _cbDownloadPosCallBack, _cbDownloadDataCallBack);

                TaskExecuteResult tr = new TaskExecuteResult(sw.Elapsed);
                // Only the success result includes _guidStream.
                return new StartDeviceOnlineRecordResult(downloadedInfo, _guidStream, tr);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                // On failure the window is destroyed so later calls do not use it.
                DestroyHost();
                TaskExecuteResult tr = new TaskExecuteResult(sw.Elapsed, ex.Message);
                return new StartDeviceOnlineRecordResult(downloadedInfo, tr);
            }
            finally
            {
                sw.Stop();
            }
        }

        /// <summary>
        /// The finally block destroys the host window whether or not playback was running and even
        /// if StopPlay threw.
        /// </summary>
        protected override StopDeviceOnlineRecordResult StopInternal(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                if (_playbackId != 0)
                {
                    StopPlay();
                }

                TaskExecuteResult tr = new TaskExecuteResult(sw.Elapsed);
                return new StopDeviceOnlineRecordResult(stopInfo, tr);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                TaskExecuteResult tr = new TaskExecuteResult(sw.Elapsed, ex.Message);
                return new StopDeviceOnlineRecordResult(stopInfo, tr);
            }
            finally
            {
                DestroyHost();
                sw.Stop();
            }
        }

        protected override SpeedDeviceOnlineRecordResult SetSpeedInternal(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                if (_playbackId != 0)
                {
                    // IsIncreaseSpeed chooses fast or slow playback. With no playback id the
                    // method does nothing but still returns success.
                    if (speedInfo.IsIncreaseSpeed)
                    {
                        DhClient.FastPlayBack(_playbackId);
                    }
                    else
                    {
                        DhClient.SlowPlayBack(_playbackId);
                    }
                }

                TaskExecuteResult tr = new TaskExecuteResult(sw.Elapsed);
                return new SpeedDeviceOnlineRecordResult(speedInfo, tr);
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                TaskExecuteResult tr = new TaskExecuteResult(sw.Elapsed, ex.Message);
                return new SpeedDeviceOnlineRecordResult(speedInfo, tr);
            }
            finally
            {
                // Without an active playback the host window has no use, so it is released here
                // too.
                if (_playbackId == 0)
                {
                    DestroyHost();
                }
                sw.Stop();
            }
        }
        
        /// <summary>
        /// dataType is not checked, so every block is forwarded. Each block is copied into its own
        /// managed array before SendNewFrame.
        /// </summary>
        private void DownloadDataCallBack(int playId, uint dataType, IntPtr buffer, uint bufferSize, IntPtr dwUser)
        {
            byte[] frame = new byte[bufferSize];

            System.Runtime.InteropServices.Marshal.Copy(buffer, frame, 0x00, (int)bufferSize);
            SendNewFrame(frame);
        }
        
        private void DownloadPosCallBack(int playHandle, uint totalSize, uint downloadedSize, IntPtr userData)
        {
            // uint.MaxValue in the downloaded size marks the end of playback.
            if (downloadedSize == uint.MaxValue)
            {
                StopPlay();
                return;
            }

            // 0x64 is 100, so this is a percentage. For example, 250 of 1000 gives 25.
            ProgressReceive((downloadedSize * 0x64) / totalSize);
        }
        
        /// <summary>
        /// Stops SDK playback before destroying the window it renders into, then clears the id so
        /// later calls skip it.
        /// </summary>
        private void StopPlay()
        {
            if (_playbackId == 0)
            {
                return;
            }

            DhClient.StopPlayBack(_playbackId);
            DestroyHost();

            _playbackId = 0;
        }

        /// <summary>
        /// Win32 call used to release the host window created in StartInternal.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DestroyWindow(IntPtr hWnd);

        /// <summary>
        /// Zeroes the handle after destroying it, so calling this again has no effect.
        /// </summary>
        private void DestroyHost()
        {
            if (_hwndHost != IntPtr.Zero)
            {
                DestroyWindow(_hwndHost);
                _hwndHost = IntPtr.Zero;
            }
        }
    }
}
