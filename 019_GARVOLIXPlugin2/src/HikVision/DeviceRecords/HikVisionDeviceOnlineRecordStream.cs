/*
 * Plays a recorded interval back from a device and forwards the raw stream data as frames.
 * StartInternal resolves the SDK channel, opens time-based playback with no display window,
 * attaches a data callback and starts playback. Each callback copies the native buffer into a
 * managed array and passes it to SendNewFrame. StopInternal stops playback only while a playback
 * handle is held, and StopPlay puts _playbackId back to -1 afterwards.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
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
    internal class HikVisionDeviceOnlineRecordStream : BaseDeviceOnlineRecordStream<HikSessionId>, IHikVisionDeviceOnlineRecordStream
    {
        /// <summary>
        /// -1 means no active playback; StopInternal and StopPlay test for it before calling the
        /// SDK.
        /// </summary>
        private int _playbackId = -1;

        /// <summary>
        /// Kept in a field so the delegate handed to the SDK stays referenced for the stream's
        /// lifetime; it is created once and reused on later starts.
        /// </summary>
        private FPlayDataCallBackV40 _cbPlayDataCallBackV40;
        
        private IntPtr _hwndHost = IntPtr.Zero;

        protected override StartDeviceOnlineRecordResult StartInternal(HikSessionId sessionId, StartDeviceOnlineRecordInfo onlineInfo, CancellationToken token)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                // A zero window handle is passed to the SDK, so the playback is rendered nowhere
                // and the data reaches the plugin only through the data callback.
                _hwndHost = IntPtr.Zero;

                // The converter is taken from the plugin's IoC container here rather than passed
                // to a constructor.
                var channelConverter = IoCPluginCore.Instance.Get<IChannelNumberConverter>();
                var sdkChannel = channelConverter.ToSdkDeviceChannelNumber(onlineInfo.DeviceInfo.Guid, onlineInfo.ChannelNumber);
                _playbackId = PlayBackByTimeEx((int)sessionId, sdkChannel, onlineInfo.Start, onlineInfo.Stop, _hwndHost);

                if (_cbPlayDataCallBackV40 == null)
                {
                    _cbPlayDataCallBackV40 = CbPlayDataCallBackV40;
                }
                HikClient.SetPlayDataCallBack_V40(_playbackId, _cbPlayDataCallBackV40);

                HikClient.PlayBackControl_V40(_playbackId, PlayBackCode.Start);

                var taskResult = new TaskExecuteResult(sw.Elapsed);
                // Only a successful start passes _guidStream into the result; the failure result
                // below omits it.
                return new StartDeviceOnlineRecordResult(onlineInfo, _guidStream, taskResult);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                _hwndHost = IntPtr.Zero;
                var failResult = new TaskExecuteResult(sw.Elapsed, e.Message);
                return new StartDeviceOnlineRecordResult(onlineInfo, failResult);
            }
            finally
            {
                sw.Stop();
            }
        }

        protected override StopDeviceOnlineRecordResult StopInternal(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                // A stop request with no active playback still returns a success result.
                if (_playbackId != -1)
                    StopPlay();

                var taskResult = new TaskExecuteResult(sw.Elapsed);
                return new StopDeviceOnlineRecordResult(stopInfo, taskResult);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                var failResult = new TaskExecuteResult(sw.Elapsed, e.Message);
                return new StopDeviceOnlineRecordResult(stopInfo, failResult);
            }
            finally
            {
                // Reset in finally so the handle is cleared even when stopping throws.
                _hwndHost = IntPtr.Zero;
                sw.Stop();
            }
        }

        protected override SpeedDeviceOnlineRecordResult SetSpeedInternal(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                var taskResult = new TaskExecuteResult(sw.Elapsed);
                return new SpeedDeviceOnlineRecordResult(speedInfo, taskResult);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                var failResult = new TaskExecuteResult(sw.Elapsed, e.Message);
                return new SpeedDeviceOnlineRecordResult(speedInfo, failResult);
            }
            finally
            {
                sw.Stop();
            }
        }

        /// <summary>
        /// Copies both DateTimes field by field as whole seconds, so fractions are dropped: a start
        /// of 10:15:30.750 is sent as 10:15:30. The SDK playback handle is returned unchanged for
        /// the caller to store.
        /// </summary>
        public int PlayBackByTimeEx(int sessionId, int channelNumber, DateTime timeStart, DateTime timeEnd, IntPtr hWnd)
        {
            var netDvrVodPara = new NetDvrVodPara
            {
                struIdInfo = { dwChannel = (uint) channelNumber },

                struBeginTime = new NetDvrTime
                {
                    dwYear = (uint) timeStart.Year,
                    dwMonth = (uint) timeStart.Month,
                    dwDay = (uint) timeStart.Day,
                    dwHour = (uint) timeStart.Hour,
                    dwMinute = (uint) timeStart.Minute,
                    dwSecond = (uint) timeStart.Second
                },

                struEndTime = new NetDvrTime
                {
                    dwYear = (uint) timeEnd.Year,
                    dwMonth = (uint) timeEnd.Month,
                    dwDay = (uint) timeEnd.Day,
                    dwHour = (uint) timeEnd.Hour,
                    dwMinute = (uint) timeEnd.Minute,
                    dwSecond = (uint) timeEnd.Second
                },
                
                hWnd = hWnd
            };

            // The SDK structures carry their own byte size, computed here from the marshalled
            // layout of the managed types.
            netDvrVodPara.struIdInfo.dwSize = (uint) Marshal.SizeOf(typeof (NetDvrStreamInfo));
            netDvrVodPara.dwSize = (uint) Marshal.SizeOf(typeof (NetDvrVodPara));

            int playbackId = HikClient.PlayBackByTime_V40(sessionId, netDvrVodPara);
            return playbackId;
        }

        private void CbPlayDataCallBackV40(int playHandle, RawDataType dataType, IntPtr buffer, uint bufSize, IntPtr pUser)
        {
            // A new array of exactly bufSize bytes is allocated on each call, and data of every
            // RawDataType is forwarded the same way because dataType is not checked.
            byte[] buf = new byte[bufSize];
            Marshal.Copy(buffer, buf, 0, (int)bufSize);
            SendNewFrame(buf);
        }

        private void StopPlay()
        {
            if (_playbackId == -1)
                return;
            HikClient.StopPlayBack(_playbackId);
            _playbackId = -1;
        }
    }
}
