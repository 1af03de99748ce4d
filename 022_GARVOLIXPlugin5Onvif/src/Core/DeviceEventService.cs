/*
 * Forwards event subscriptions for a camera to the injected IDeviceEvents, using its own
 * ServiceCore to turn an ip and port into a device service URL. Add passes the URL on with the
 * device Guid, credentials and the alarm and error callbacks. SetActions passes new callbacks
 * straight through without a URL.
 */
using System;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.Plugin5.Onvif.Core.Events;

namespace GARVOLIX.Plugin5.Onvif.Core
{
    internal class DeviceEventService : BaseService
    {
        private readonly IDeviceEvents _deviceEvents;
        private readonly ServiceCore _serviceCore = new ServiceCore();

        public DeviceEventService(IDeviceEvents deviceEvents)
        {
            _deviceEvents = deviceEvents;
        }

        public void Add(
            Guid deviceGuid,
            string ip,
            int port,
            string login,
            string password,
            Action<EventDeviceAlarm> alarmAction,
            Action<EventDeviceError> alarmError)
        {
            var devUrl = _serviceCore.GetDeviceServiceUrl(ip, port);

            _deviceEvents.Add(deviceGuid, devUrl, login, password, alarmAction, alarmError);
        }

        public void SetActions(
            Action<EventDeviceAlarm> alarmAction,
            Action<EventDeviceError> alarmError)
        {
            _deviceEvents.SetActions(alarmAction, alarmError);
        }

        public void Remove(string ip, int port)
        {
            // Remove rebuilds the URL from ip and port in the same way as Add and passes only that
            // URL on, not the Guid that Add received.
            var devUrl = _serviceCore.GetDeviceServiceUrl(ip, port);

            _deviceEvents.Remove(devUrl);
        }
    }
}
