/*
 * Keeps a registry of device event subscriptions, keyed by device service URL and guarded by a
 * lock. A subscription starts when a device is added and ends when it is removed. Add, SetActions
 * and Remove all lock the same dictionary, but Subscribe and UnSubcribe run only after the lock is
 * released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.PluginCore.Results.Alarm.Actions;

namespace GARVOLIX.Plugin5.Onvif.Core.Events
{
    internal class DeviceEvents : IDeviceEvents
    {
        private readonly Dictionary<string, DeviceEvent> _list = new Dictionary<string, DeviceEvent>();

        public void Add(Guid deviceGuid, string deviceServiceUrl, string login, string password, Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError)
        {
            var deviceEvent = new DeviceEvent(deviceGuid, deviceServiceUrl, login, password, alarmAction, alarmError);

            bool result = false;
            lock (_list)
            {
                // Duplicates are detected by device GUID, but the entry is keyed by URL. A new
                // GUID with a URL already stored therefore makes Dictionary.Add throw.
                if (_list.All(de => de.Value.DeviceGuid != deviceEvent.DeviceGuid))
                {
                    _list.Add(deviceServiceUrl, deviceEvent);
                    result = true;
                }
            }

            // Subscribing only when the entry was stored keeps a rejected duplicate from opening a
            // second subscription.
            if (result)
                deviceEvent.Subscribe();
        }

        public void SetActions(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError)
        {
            lock (_list)
            {
                foreach (var deviceEvent in _list.Values)
                {
                    deviceEvent.SetActions(alarmAction, alarmError);
                }
            }
        }

        public void Remove(string deviceServiceUrl)
        {
            DeviceEvent deviceEvent = null;

            lock (_list)
            {
                if (_list.ContainsKey(deviceServiceUrl))
                {
                    deviceEvent = _list[deviceServiceUrl];
                    _list.Remove(deviceServiceUrl);
                }
            }

            if (deviceEvent != null)
                deviceEvent.UnSubcribe();
        }

        public void Dispose()
        {
        }
    }
}
