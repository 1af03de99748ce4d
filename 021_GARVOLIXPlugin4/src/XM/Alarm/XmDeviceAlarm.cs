/*
 * Connects the XM SDK's device message callback to the core alarm pipeline. InitializationInternal
 * installs a single callback that receives messages for every login. StartListenInternal and
 * StopListenInternal open or close the SDK alarm channel of one session and return the elapsed
 * time plus any error as a result instead of throwing. MessCallBack unpacks each message and drops
 * it if its login is not registered in the shared holder or its status is neither start nor stop.
 * It turns video loss, motion and the three alarm codes into events carrying the registered
 * device's Guid.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.Alarm.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.Plugin4.XM.Interfaces;
using GARVOLIX.SdkWrapper.XM;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin4.XM.Alarm
{
    /// <summary>
    /// Receives SDK alarm messages for every logged-in session and forwards only motion-detection
    /// and input alarms of sessions registered in the holder (video loss is a kind of its own,
    /// which no alarm rule listens for).
    /// </summary>
    class XmDeviceAlarm : BaseDeviceAlarm<IXmDeviceAlarmRegisterHolder, int>, IXmDeviceAlarm
    {
        /// <summary>
        /// Held in a field so the delegate passed to native code stays reachable for as long as
        /// this instance lives; a temporary delegate could be collected while the SDK still calls
        /// it.
        /// </summary>
        readonly fMessCallBack _fMessCallBack;

        public XmDeviceAlarm(IXmDeviceAlarmRegisterHolder alarmHolder) : base(alarmHolder)
        {
            _fMessCallBack = MessCallBack;
        }

        protected override int VendorId { get { return (int)Vendor.Xm; } }

        /// <summary>
        /// Must run before any alarm can arrive; the one callback serves all logins, and
        /// MessCallBack sorts messages by login id.
        /// </summary>
        protected override void InitializationInternal()
        {
            //устанавливаем коллбек событий
            XmClient.SetDvrMessageCallBack(_fMessCallBack);
        }

        /// <summary>
        /// The SDK call takes only the session id, so alarmType and inputNumber are used just for
        /// logging and the result. An exception is logged and becomes a failed TaskExecuteResult
        /// carrying its message, so the caller gets a result either way.
        /// </summary>
        protected override IStartListenResult StartListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, int sessionId)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                XmClient.SetupAlarmChannel(sessionId);
                var result = new TaskExecuteResult(stopwatch.Elapsed);
                return new StartListenResult(deviceInfo, alarmType, inputNumber, result);
            }
            catch (Exception exception)
            {
                _logger.Error("{0}, alarmType: {1}, inputNumber:{2}, sessionId: {3}, Message:{4}", deviceInfo, alarmType, inputNumber, sessionId, exception.Message);
                _logger.Error(exception.StackTrace);
                var result = new TaskExecuteResult(stopwatch.Elapsed, exception.Message);
                return new StartListenResult(deviceInfo, alarmType, inputNumber, result);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Mirrors StartListenInternal: the channel is closed per session id, and failures come
        /// back as a result with the exception message rather than as an exception.
        /// </summary>
        protected override IStopListenResult StopListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, int sessionId)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            try
            {
                XmClient.CloseAlarmChannel(sessionId);
                var result = new TaskExecuteResult(stopwatch.Elapsed);
                return new StopListenResult(deviceInfo, alarmType, inputNumber, result);
            }
            catch (Exception exception)
            {
                _logger.Error("{0}, alarmType: {1}, inputNumber:{2}, sessionId: {3}, Message:{4}", deviceInfo, alarmType, inputNumber, sessionId, exception.Message);
                _logger.Error(exception.StackTrace);
                var result = new TaskExecuteResult(stopwatch.Elapsed, exception.Message);
                return new StopListenResult(deviceInfo, alarmType, inputNumber, result);
            }
            finally
            {
                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Returns true only when an event was raised; unregistered logins, unknown statuses,
        /// unknown event codes and missing holder keys all return false.
        /// </summary>
        private bool MessCallBack(int loginId, IntPtr buf, uint bufferLength, int user)
        {
            var alarmInfo = (SdkAlarmInfo)Marshal.PtrToStructure(buf, typeof(SdkAlarmInfo));

            if (!_alarmHolder.IsRegister(loginId))
            {
                return false;
            }

            const int startValue = 0;
            const int stopValue = 1;

            // Status 0 means the alarm began and 1 means it ended; for example iStatus 1 gives
            // isStart false, and any other value is ignored.
            if (alarmInfo.iStatus != startValue && alarmInfo.iStatus != stopValue)
            {
                return false;
            }
            var isStart = alarmInfo.iStatus == startValue;

            switch (alarmInfo.iEvent)
            {
                // Video loss needs a key registered for AlarmType.Video and is raised through
                // OnChannelAlarm with the message's nChannel.
                case SdkEventCodeTypes.VideoLost:
                    //заявка
                    var videoLostKey = _alarmHolder.GetKey(loginId, AlarmType.Video);
                    if (videoLostKey == null)
                    {
                        return false;
                    }
                    var videoLost = new EventDeviceAlarm(videoLostKey.DeviceInfo.Guid, AlarmType.Video, isStart, alarmInfo.nChannel);
                    //отправляем ivi листнеру 
                    OnChannelAlarm(videoLost); //только для видео потерь
                    return true;

                // Motion detection is a detection on the channel, as XmAlarmService reports it.
                case SdkEventCodeTypes.SDK_EVENT_CODE_VIDEO_MOTION:
                    // Motion is raised as AlarmType.SourceDetection, also through OnChannelAlarm,
                    // and only if that type is registered for the login.
                    var motionKey = _alarmHolder.GetKey(loginId, AlarmType.SourceDetection);
                    if (motionKey == null)
                    {
                        return false;
                    }
                    OnChannelAlarm(new EventDeviceAlarm(motionKey.DeviceInfo.Guid, AlarmType.SourceDetection, isStart, alarmInfo.nChannel));
                    return true;

                // Local, output and external alarm codes all become a single AlarmType.Input event
                // sent through OnDeviceAlarmInput; nChannel is passed on as is.
                case SdkEventCodeTypes.AlarmLocal:
                case SdkEventCodeTypes.AlarmOut:
                case SdkEventCodeTypes.AlarmExt:
                    var alarmInputKey = _alarmHolder.GetKey(loginId, AlarmType.Input);
                    if (alarmInputKey == null)
                    {
                        return false;
                    }
                    var alarm = new EventDeviceAlarm(alarmInputKey.DeviceInfo.Guid, AlarmType.Input, isStart, alarmInfo.nChannel);
                    //отправляем ivi листнеру 
                    OnDeviceAlarmInput(alarm); //входные и выходные
                    return true;

                default: return false;
            }
        }
    }
}
