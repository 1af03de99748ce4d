/*
 * Turns SDK alarm messages into plugin alarm events. The constructor stores the message delegate,
 * and InitializationInternal hands it to DhClient. Start and stop listening only switch listening
 * on or off for a session id and time the call. For a registered login, MessCallBack sends motion
 * messages to RaiseSourceDetectionEvent and external alarm messages to
 * RaiseSourceInputNumberEvent. Both compare the new byte buffer with the last one stored for that
 * login id and raise an event only for bytes whose zero/nonzero state changed.
 */
namespace GARVOLIX.Plugin1.Dahua.Alarm
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    using GARVOLIX.PluginCore.Base.Alarm;
    using GARVOLIX.PluginCore.Base.Alarm.Results;
    using GARVOLIX.PluginCore.Info;
    using GARVOLIX.PluginCore.Results;
    using GARVOLIX.PluginCore.Results.Alarm.Actions;
    using GARVOLIX.PluginCore.Results.Alarm.Enum;
    using GARVOLIX.Plugin1.Dahua.Interfaces;
    using GARVOLIX.SdkWrapper.Dahua;
    using GARVOLIX.PluginCore.Enums;

    internal class DahuaDeviceAlarm
        : BaseDeviceAlarm<IDahuaDeviceAlarmRegisterHolder, int>, IDahuaDeviceAlarm
    {
        /// <summary>
        /// Kept in a field so the delegate given to native code stays referenced and is not garbage
        /// collected while the SDK can still call it.
        /// </summary>
        private readonly FMessCallBack _fMessCallBack;
        /// <summary>
        /// Last buffer seen for each login id from motion messages. It is compared byte by byte
        /// with the next message to find changes.
        /// </summary>
        private readonly Dictionary<int, byte[]> _motionDetectDict = new Dictionary<int, byte[]>();
        /// <summary>
        /// Same per-login baseline as the motion dictionary, kept separately for external alarm
        /// input messages.
        /// </summary>
        private readonly Dictionary<int, byte[]> _alarmInputDict = new Dictionary<int, byte[]>();

        public DahuaDeviceAlarm(IDahuaDeviceAlarmRegisterHolder alarmHolder)
            : base(alarmHolder)
        {
            _fMessCallBack = MessCallBack;
        }

        protected override int VendorId => (int)Vendor.Dahua;

        /// <summary>
        /// Must run before any message can be delivered, since it registers the stored delegate
        /// with the SDK.
        /// </summary>
        protected override void InitializationInternal() => DhClient.SetDvrMessCallBack(_fMessCallBack);

        /// <summary>
        /// SDK failures are caught, logged and returned in the result with the elapsed time instead
        /// of being thrown.
        /// </summary>
        protected override IStartListenResult StartListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, int sessionId)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                DhClient.StartListenEx(sessionId);

                TaskExecuteResult res = new TaskExecuteResult(sw.Elapsed);
                return new StartListenResult(deviceInfo, alarmType, inputNumber, res);
            }
            catch (Exception e)
            {
                _logger.Error("{0}, alarmType: {1}, inputNumber:{2}, sessionId: {3}, Message:{4}", deviceInfo, alarmType, inputNumber, sessionId, e.Message);
                _logger.Error(e.StackTrace);

                TaskExecuteResult res = new TaskExecuteResult(sw.Elapsed, e.Message);
                return new StartListenResult(deviceInfo, alarmType, inputNumber, res);
            }
            finally
            {
                sw.Stop();
            }
        }

        /// <summary>
        /// Same timing and error handling as StartListenInternal, but stops listening for the
        /// session.
        /// </summary>
        protected override IStopListenResult StopListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, int sessionId)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                DhClient.StopListen(sessionId);

                TaskExecuteResult res = new TaskExecuteResult(sw.Elapsed);
                return new StopListenResult(deviceInfo, alarmType, inputNumber, res);
            }
            catch (Exception e)
            {
                _logger.Error("{0}, alarmType: {1}, inputNumber:{2}, sessionId: {3}, Message:{4}", deviceInfo, alarmType, inputNumber, sessionId, e.Message);
                _logger.Error(e.StackTrace);

                TaskExecuteResult res = new TaskExecuteResult(sw.Elapsed, e.Message);
                return new StopListenResult(deviceInfo, alarmType, inputNumber, res);
            }
            finally
            {
                sw.Stop();
            }
        }

        /// <summary>
        /// Returns true on every path, including unregistered logins and after an exception.
        /// Exceptions are logged here, so none reaches the native caller. Alarm types other than
        /// the two handled are ignored.
        /// </summary>
        private bool MessCallBack(DahuaAlarmTypes dahuaAlarmType, int loginId, IntPtr buf, uint bufLen, string dvrIp, int dvrPort, uint userId)
        {
            try
            {
                // Messages for logins the holder does not know are dropped before any baseline
                // buffer is created.
                if (!_alarmHolder.IsRegister(loginId))
                {
                    return true;
                }

                switch (dahuaAlarmType)
                {
                    case DahuaAlarmTypes.Motion:
                        this.RaiseSourceDetectionEvent(loginId, buf, bufLen);
                        break;

                    case DahuaAlarmTypes.ExternalAlarm:
                        RaiseSourceInputNumberEvent(loginId, buf, bufLen);
                        break;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                _logger.Error(e.StackTrace);
            }

            return true;
        }

        /// <summary>
        /// Raises one channel alarm per changed byte: true when a byte became nonzero, false when
        /// it became zero. The zero-based byte index is passed as the last argument.
        /// </summary>
        private void RaiseSourceDetectionEvent(int loginId, IntPtr buf, uint bufLen)
        {
            var key = _alarmHolder.GetKey(loginId, AlarmType.SourceDetect);

            // No key means this login is not registered for source detection, so nothing is
            // raised.
            if (key == null)
            {
                return;
            }

            // The first message for a login creates an all-zero baseline sized to that message, so
            // every nonzero byte in it counts as a rising change.
            if (!_motionDetectDict.ContainsKey(loginId))
            {
                _motionDetectDict.Add(loginId, new byte[bufLen]);
            }

            // GetActivities also overwrites the stored baseline with this message.
            var activities = this.GetActivities(buf, bufLen, _motionDetectDict[loginId]);

            for (int i = 0; i < activities.Length; i++)
            {
                if (activities[i] != null)
                {
                    EventDeviceAlarm args = new EventDeviceAlarm(key.DeviceInfo.Guid, AlarmType.SourceDetect, activities[i].Value, i);
                    OnChannelAlarm(args);
                }
            }
        }

        private void RaiseSourceInputNumberEvent(int loginId, IntPtr buf, uint bufLen)
        {
            var key = _alarmHolder.GetKey(loginId, AlarmType.SourceInputNumber);

            if (key == null)
            {
                return;
            }

            if (!_alarmInputDict.ContainsKey(loginId))
            {
                _alarmInputDict.Add(loginId, new byte[bufLen]);
            }

            var activities = this.GetActivities(buf, bufLen, _alarmInputDict[loginId]);

            for (int i = 0; i < activities.Length; i++)
            {
                if (activities[i] != null)
                {
                    // Input numbers are one-based here: byte index 0 is reported as input 1,
                    // unlike the zero-based index used for motion.
                    EventDeviceAlarm args = new EventDeviceAlarm(key.DeviceInfo.Guid, AlarmType.SourceInputNumber, activities[i].Value, i + 0x01);
                    this.OnDeviceAlarmInput(args);
                }
            }
        }

        /// <summary>
        /// Precondition: previousBytes must hold at least bufLen bytes. Example: previous {0,1,1}
        /// and new {1,1,0} give {true,null,false}. Null means no change and raises no event.
        /// </summary>
        private bool?[] GetActivities(IntPtr buf, uint bufLen, byte[] previousBytes)
        {
            bool?[] activities = new bool?[bufLen];
            byte[] ba = new byte[bufLen];

            // Copies the native buffer into managed memory before any byte is compared.
            Marshal.Copy(buf, ba, 0x00, (int)bufLen);

            for (int i = 0x00; i < ba.Length; i++)
            {
                activities[i] = null;
                if (ba[i] > 0x00 && previousBytes[i] == 0x00)
                {
                    activities[i] = true;
                }

                if (ba[i] == 0x00 && previousBytes[i] > 0x00)
                {
                    activities[i] = false;
                }
            }
            // Saves the new state as the baseline for the next message from the same login.
            Array.Copy(ba, previousBytes, ba.Length);
            return activities;
        }
    }
}
