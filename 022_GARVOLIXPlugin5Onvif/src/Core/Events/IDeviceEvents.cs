using System;
using GARVOLIX.PluginCore.Results.Alarm.Actions;

namespace GARVOLIX.Plugin5.Onvif.Core.Events
{
    /// <summary>
    /// Registry of the running event subscriptions, one per device service URL.
    /// </summary>
    public interface IDeviceEvents : IDisposable
    {
        void Add(Guid deviceGuid, string deviceServiceUrl, string login, string password, Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError);

        void SetActions(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError);

        void Remove(string deviceServiceUrl);
    }
}
