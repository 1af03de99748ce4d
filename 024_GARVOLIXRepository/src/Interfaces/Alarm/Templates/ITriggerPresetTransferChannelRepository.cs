/*
 * Specializes the trigger repository contract for preset-transfer channel triggers, adding a list
 * lookup by channel GUID.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerPresetTransferChannelRepository : ITriggerBaseRepository<MarshalTriggerPresetTransferChannel>
    {
        List<MarshalTriggerPresetTransferChannel> GetByChannel(Guid channelGuid);
    }
}
