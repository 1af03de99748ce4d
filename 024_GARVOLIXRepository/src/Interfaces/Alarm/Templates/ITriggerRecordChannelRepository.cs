/*
 * Specializes the trigger repository contract for record-channel triggers, adding a list lookup by
 * channel GUID.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerRecordChannelRepository : ITriggerBaseRepository<MarshalTriggerRecordChannel>
    {
        List<MarshalTriggerRecordChannel> GetByChannel(Guid channelGuid);
    }
}
