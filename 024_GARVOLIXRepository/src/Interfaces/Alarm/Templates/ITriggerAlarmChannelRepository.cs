/*
 * Specializes the trigger repository contract for alarm-channel triggers, adding a list lookup by
 * channel GUID.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerAlarmChannelRepository : ITriggerBaseRepository<MarshalTriggerAlarmChannel>
    {
        List<MarshalTriggerAlarmChannel> GetByChannel(Guid channelGuid);
    }
}
