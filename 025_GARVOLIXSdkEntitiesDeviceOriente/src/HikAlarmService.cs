/*
 * Turns the SDK's alarm callbacks into start and end events for channel motion detection and
 * device alarm inputs. The first alarm for a channel or for a device input raises a start event
 * and creates a 3000 ms timer. Each repeat of that alarm restarts the timer. When a timer runs out
 * without a repeat, its Elapsed handler raises the end event, disposes the timer and removes its
 * entry. Timer Elapsed handlers run on pool threads while the callback may be adding entries, so
 * each map is only touched under its own lock object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using GARVOLIX.SdkEntities.DeviceOriented.HikVision;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public sealed class HikAlarmService : AlarmService
    {
        /// <summary>
        /// Quiet period in milliseconds: an alarm counts as over 3000 ms after its last repeated
        /// report.
        /// </summary>
        private const int TimeoutInterval = 3000;
        /// <summary>
        /// Holding the delegate in a field gives every read of CbMessageCallBack the same instance,
        /// kept alive as long as the singleton is.
        /// </summary>
        private readonly FMsgCallBack _cbMessageCallBack;

        /// <summary>
        /// One live timer per channel in motion; a channel is in this map exactly between its start
        /// and end events.
        /// </summary>
        private readonly Dictionary<IChannel, Timer> _motionDetectDict = new Dictionary<IChannel, Timer>();
        private readonly object _motionLockObj = new object();

        /// <summary>
        /// Per device, a timer for each active alarm input keyed by its one-based input number; a
        /// device's inner map is dropped once it empties.
        /// </summary>
        private readonly Dictionary<IDevice, Dictionary<int, Timer>> _alarmInputDict = new Dictionary<IDevice, Dictionary<int, Timer>>();
        private readonly object _alarmInputLockObj = new object();

        /// <summary>
        /// Private so the only instance comes from Singleton&lt;HikAlarmService&gt;.
        /// </summary>
        private HikAlarmService()
        {
            _cbMessageCallBack = MessageCallBack;
        }

        public static HikAlarmService Instance
        {
            get { return Singleton<HikAlarmService>.Instance; }
        }

        internal FMsgCallBack CbMessageCallBack
        {
            get { return _cbMessageCallBack; }
        }

        /// <summary>
        /// Ignores reports when no connections are subscribed, or when the sender matches no
        /// subscribed connection by login id, IP and port together. Only AlarmInfoCallBackV30 is
        /// decoded; other commands fall through the switch and do nothing.
        /// </summary>
        private void MessageCallBack(HikAlarmCommands hikAlarmCommand, ref NetDvrAlarmer dvrAlarmer, IntPtr alarmInfoBuf,
                                     UInt32 bufLen, IntPtr pUser)
        {

            if (SubscribedDeviceConnections.Count == 0)
            {
                return;
            }

            int loginId = dvrAlarmer.lUserID;
            string ipAddress = dvrAlarmer.sDeviceIP;
            ushort port = dvrAlarmer.wLinkPort;

            HikDeviceConnection deviceConnection =
                SubscribedDeviceConnections.OfType<HikDeviceConnection>().FirstOrDefault(
                    connection =>
                    connection.LoginId == loginId && connection.CoupledDevice.IP == ipAddress &&
                    connection.CoupledDevice.Port == port);
            if (deviceConnection == null)
            {
                return;
            }

            switch (hikAlarmCommand)
            {
                case HikAlarmCommands.AlarmInfoCallBackV30:
                    var dvrAlarmInfo = SdkImplementor.GetStructure<NetDvrAlarmInfoV30>(alarmInfoBuf, bufLen);
                    var channels = new List<IChannel>();
                    // byChannel is indexed from zero but channels are numbered from one: a nonzero
                    // byChannel[0] selects channel 1. Flagged channels the device does not list
                    // are skipped.
                    for (int i = 0; i < dvrAlarmInfo.byChannel.Length; i++)
                    {
                        if (dvrAlarmInfo.byChannel[i] > 0)
                        {
                            var channel =
                                deviceConnection.CoupledDevice.Channels.FirstOrDefault(
                                    ch => ch.ChannelNumber == i + 1);
                            if (channel != null)
                            {
                                channels.Add(channel);
                            }
                        }
                    }

                    switch (dvrAlarmInfo.dwAlarmType)
                    {
                        case HikAlarmTypes.MotionDetect:
                            foreach (IChannel channel in channels)
                            {
                                lock (_motionLockObj)
                                {
                                    // A missing entry means the channel was idle, so only then is
                                    // the start event raised; repeats just reach the restart
                                    // below.
                                    if (!_motionDetectDict.ContainsKey(channel))
                                    {
                                        var timer = new Timer {Interval = TimeoutInterval};
                                        timer.Elapsed += TimerOnElapsed;
                                        _motionDetectDict.Add(channel, timer);
                                        OnChannelAlarm(
                                            new ChannelAlarmEventArgs(ChannelAlarmTypes.MotionDetect, channel, true));
                                    }

                                    // Stop then Start resets the countdown, so a report every 2 s
                                    // keeps the alarm alive and the end event fires 3 s after the
                                    // last one.
                                    _motionDetectDict[channel].Stop();
                                    _motionDetectDict[channel].Start();
                                }
                            }
                            break;
                        case HikAlarmTypes.AlarmInput:
                            // The SDK input number is zero-based; input 0 becomes 1 here and in
                            // the events.
                            int input = (int)dvrAlarmInfo.dwAlarmInputNumber + 1;

                            lock (_alarmInputLockObj)
                            {
                                if (!_alarmInputDict.ContainsKey(deviceConnection.CoupledDevice))
                                {
                                    _alarmInputDict.Add(deviceConnection.CoupledDevice, new Dictionary<int, Timer>());
                                }

                                if (!_alarmInputDict[deviceConnection.CoupledDevice].ContainsKey(input))
                                {
                                    var timer = new Timer {Interval = TimeoutInterval};
                                    timer.Elapsed += TimerOnAlarmInputElapsed;
                                    _alarmInputDict[deviceConnection.CoupledDevice].Add(input, timer);
                                    OnDeviceAlarmInput(new DeviceAlarmInputEventArgs(deviceConnection.CoupledDevice, true, input));
                                }

                                _alarmInputDict[deviceConnection.CoupledDevice][input].Stop();
                                _alarmInputDict[deviceConnection.CoupledDevice][input].Start();
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds which device and input own the firing timer, raises the end event, then disposes
        /// and unregisters the timer.
        /// </summary>
        private void TimerOnAlarmInputElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Timer timer = sender as Timer;
            if (timer == null)
            {
                return;
            }

            IDevice device = null;

            lock (_alarmInputLockObj)
            {
                foreach (var pair in _alarmInputDict)
                {
                    try
                    {
                        // FirstOrDefault yields a default pair with a null Value when this device
                        // does not own the timer, so the comparison below skips to the next
                        // device.
                        KeyValuePair<int, Timer> keyValuePair = pair.Value.FirstOrDefault(pair1 => pair1.Value == timer);
                        if (keyValuePair.Value != timer)
                        {
                            continue;
                        }

                        device = pair.Key;
                        OnDeviceAlarmInput(new DeviceAlarmInputEventArgs(device, false, keyValuePair.Key));
                        timer.Stop();
                        timer.Close();

                        _alarmInputDict[pair.Key].Remove(keyValuePair.Key);
                        // Breaking at once ends the search after the only owner is found, before
                        // the outer enumeration goes on.
                        break;
                    }
                    catch (Exception exp)
                    {
                        Logger.Error(exp);
                        return;
                    }
                }
            }

            if (device == null)
            {
                return;
            }

            // The empty device map is removed after the foreach has finished, because removing
            // from _alarmInputDict while enumerating it would throw. The Count check keeps inputs
            // that a callback added between the two locks.
            lock (_alarmInputLockObj)
            {
                if (_alarmInputDict.ContainsKey(device) && _alarmInputDict[device].Count == 0)
                {
                    _alarmInputDict.Remove(device);
                }
            }
        }

        /// <summary>
        /// Motion counterpart of TimerOnAlarmInputElapsed. A timer already missing from the map
        /// returns without raising anything. End events are raised while _motionLockObj is held.
        /// </summary>
        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            Timer timer = sender as Timer;
            if (timer == null)
            {
                return;
            }

            lock (_motionLockObj)
            {
                try
                {
                    // The anonymous type is a reference type, so FirstOrDefault returns null when
                    // no channel owns this timer.
                    var dictEl = _motionDetectDict.Where(e => e.Value == timer).Select(p => new {p.Key, p.Value}).FirstOrDefault();
                    if (dictEl == null)
                    {
                        return;
                    }
                    IChannel channel = dictEl.Key;
                    OnChannelAlarm(new ChannelAlarmEventArgs(ChannelAlarmTypes.MotionDetect, channel, false));
                    timer.Stop();
                    timer.Close();

                    _motionDetectDict.Remove(channel);
                }
                catch (Exception exp)
                {
                    Logger.Error(exp);
                }
            }
        }
    }
}
