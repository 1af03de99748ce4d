/*
 * Dispatches device and channel alarms to subscribers, and debounces alarm inputs and motion
 * detection. Subclasses call the protected On methods. The debouncing ones keep the last accepted
 * event per device input or per channel and drop repeats that come within a minute. A repeated
 * start after that minute is preceded by a synthetic stop, so listeners get a stop and then a
 * start. The subscribed connection list lets subclasses match incoming SDK messages to devices.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    public abstract class AlarmService
    {
        /// <summary>
        /// Holds no duplicates; DahuaAlarmService ignores SDK messages whose connection is not
        /// listed here.
        /// </summary>
        protected readonly List<DeviceConnection> SubscribedDeviceConnections = new List<DeviceConnection>();

        protected static Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Last accepted motion event per channel. Dropped events do not replace it, so the
        /// one-minute window counts from the last raised event.
        /// </summary>
        private readonly Dictionary<IChannel, ChannelAlarmEventArgs> _motionDetectionSequenceDictionary = new Dictionary<IChannel, ChannelAlarmEventArgs>();
        private readonly Dictionary<IDevice, Dictionary<int, DeviceAlarmInputEventArgs>> _alarmInputSequenceDictionary = new Dictionary<IDevice, Dictionary<int, DeviceAlarmInputEventArgs>>(); 
        /// <summary>
        /// Minimum gap before a repeated active state is treated as a new alarm.
        /// </summary>
        private readonly TimeSpan _dateTimeInterval = TimeSpan.FromMinutes(1);
        /// <summary>
        /// The synthetic stop is stamped this much earlier than the start it precedes, so it sorts
        /// before that start by time.
        /// </summary>
        private readonly TimeSpan _stopShift = TimeSpan.FromMilliseconds(1);

        public event EventHandler<ChannelAlarmEventArgs> ChannelAlarm;

        public event EventHandler<DeviceAlarmEventArgs> DeviceAlarm;

        public event EventHandler<DeviceAlarmInputEventArgs> DeviceAlarmInput; 

        protected virtual void OnDeviceAlarmInput(DeviceAlarmInputEventArgs e)
        {
            // The first event for a device creates that device's per-input map.
            if (!_alarmInputSequenceDictionary.ContainsKey(e.Device))
                _alarmInputSequenceDictionary.Add(e.Device, new Dictionary<int, DeviceAlarmInputEventArgs>());

            if (!_alarmInputSequenceDictionary[e.Device].ContainsKey(e.AlarmInputNumber))
            {
                _alarmInputSequenceDictionary[e.Device].Add(e.AlarmInputNumber, e);
                // An input first seen inactive is only recorded, because there is no start to
                // close.
                if (!e.IsActive)
                    return;
            }
            else
            {
                if (_alarmInputSequenceDictionary[e.Device][e.AlarmInputNumber].IsActive == e.IsActive)
                {
                    // Same state as the last accepted event: a repeated stop is dropped, and so is
                    // a repeated start less than a minute old. Example: a start at 10:00:00 is
                    // raised, a start at 10:00:30 is dropped, and a start at 10:01:05 raises a
                    // stop at 10:01:04.999 and then the start.
                    if (e.DateTime - _alarmInputSequenceDictionary[e.Device][e.AlarmInputNumber].DateTime < _dateTimeInterval || !e.IsActive)
                    {
                        return;
                    }
                    //Симулируем Stop события
                    RaiseDeviceAlarmInput(new DeviceAlarmInputEventArgs(e.Device, !e.IsActive, e.AlarmInputNumber, e.DateTime - _stopShift));
                }

                // Only accepted events update the stored state, both real state changes and
                // restarts a minute or more apart.
                _alarmInputSequenceDictionary[e.Device][e.AlarmInputNumber] = e;
            }

            RaiseDeviceAlarmInput(e);
        }

        private void RaiseDeviceAlarmInput(DeviceAlarmInputEventArgs e)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from breaking the call.
            var handler = DeviceAlarmInput;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnDeviceAlarm(DeviceAlarmEventArgs e)
        {
            if (DeviceAlarm != null) DeviceAlarm(this, e);
        }


        /// <summary>
        /// Избавляет от дребезжаний событий MotionDetection
        /// </summary>
        protected virtual void OnChannelAlarm(ChannelAlarmEventArgs e)
        {
            // Only motion detection is debounced; other channel alarm types go straight to
            // RaiseChannelAlarm.
            if (e.ChannelAlarmType == ChannelAlarmTypes.MotionDetect)
            {
                if (!_motionDetectionSequenceDictionary.ContainsKey(e.Channel))
                {
                    _motionDetectionSequenceDictionary.Add(e.Channel, e);
                    if (!e.IsActive)
                        return;
                }
                else
                {
                    if (_motionDetectionSequenceDictionary[e.Channel].IsActive == e.IsActive)
                    {
                        if (e.DateTime - _motionDetectionSequenceDictionary[e.Channel].DateTime < _dateTimeInterval || !e.IsActive)
                        {
                            return;
                        }
                        //Симулируем Stop события
                        RaiseChannelAlarm(new ChannelAlarmEventArgs(e.ChannelAlarmType, e.Channel, !e.IsActive, e.DateTime - _stopShift));
                    }

                    _motionDetectionSequenceDictionary[e.Channel] = e;
                }
            }
            RaiseChannelAlarm(e);
        }

        private void RaiseChannelAlarm(ChannelAlarmEventArgs e)
        {
            var handler = ChannelAlarm;
            if (handler != null)
                handler(this, e);
        }

        internal void SubscribeDeviceConnection(DeviceConnection deviceConnection)
        {
            // Subscribing the same connection again is ignored, so one unsubscribe removes it.
            if (!SubscribedDeviceConnections.Contains(deviceConnection))
            {
                SubscribedDeviceConnections.Add(deviceConnection);
            }
        }

        internal void UnSubscribeDeviceConnection(DeviceConnection deviceConnection)
        {
            if (SubscribedDeviceConnections.Contains(deviceConnection))
            {
                SubscribedDeviceConnections.Remove(deviceConnection);
            }
        }
    }
}
