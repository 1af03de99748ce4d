/*
 * Declares a generic trigger store constrained to MarshalTriggerBase, with save, lookups by Guid
 * and template, and config client deletion. Four specializations for record-channel,
 * alarm-channel, open-window and preset-transfer triggers add per-channel lookup or removal, or
 * SurvGrid-based deletion.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates
{
    interface ITriggerBaseImp<T>
        where T : MarshalTriggerBase
    {
        Guid Save(T mTrigger);
        T GetByGuid(Guid guid);
        List<T> GetByTemplate(Guid guid);
        void DeleteConfigClient(Guid configClientGuid);
    }

    /// <summary>
    /// Record-channel and preset-transfer triggers declare the same pair of extra methods: a lookup
    /// by channel and removal of triggers linked to a channel.
    /// </summary>
    interface ITriggerRecordChannelImp : ITriggerBaseImp<MarshalTriggerRecordChannel>
    {
        List<MarshalTriggerRecordChannel> GetByChannel(Guid channelGuid);

        void RemoveTriggersLinkedToChannel(Guid channelGuid);
    }

    interface ITriggerAlarmChannelImp : ITriggerBaseImp<MarshalTriggerAlarmChannel>
    {
        void RemoveByChannel(Guid channelGuid);
    }

    interface ITriggerOpenWindowImp : ITriggerBaseImp<MarshalTriggerOpenWindow>
    {
        void DeleteTriggersWithSurvGrid(Guid survGrid);
    }

    interface ITriggerPresetTransferImp : ITriggerBaseImp<MarshalTriggerPresetTransferChannel>
    {
        List<MarshalTriggerPresetTransferChannel> GetByChannel(Guid channelGuid);
        void RemoveTriggersLinkedToChannel(Guid channelGuid);
    }
}
