/*
 * Declares a disposable alarm service that subscribes to alarm service events, and subscribes or
 * unsubscribes per device, alarm event type and Int32 number.
 */
using System;

using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces
{
    interface IAlarmService : IDisposable
    {
        void SubscribeToAlarmServiceEvents();

        void SubscribeToDevice(MarshalDevice mDevice, MarshalAlarmEventType type, Int32 number);

        void UnSubscribeToDevice(MarshalDevice mDevice, MarshalAlarmEventType type, Int32 number);
    }
}
