/*
 * Preset-transfer channel trigger service built on the channel trigger base. It exposes a lookup
 * of triggers by channel and the removal of those triggers. Removal reuses the lookup, then marks
 * each trigger deleted and saves it through the inherited Save.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates
{
    class TriggerPresetTransferImp : TriggerChannelBaseImp<MarshalTriggerPresetTransferChannel, ITriggerPresetTransferChannelRepository>,
        ITriggerPresetTransferImp
    {
        /// <summary>
        /// This reads through _triggerRepository and fills each trigger. A channel with no triggers
        /// produces whatever the repository returns, with no fill calls.
        /// </summary>
        public List<MarshalTriggerPresetTransferChannel> GetByChannel(Guid channelGuid)
        {
            var triggers = _triggerRepository.GetByChannel(channelGuid);
            foreach (var trigger in triggers)
            {
                FillData(trigger);
            }
            return triggers;
        }

        /// <summary>
        /// Each trigger found for the channel is flagged deleted and then saved, one at a time.
        /// </summary>
        public void RemoveTriggersLinkedToChannel(Guid channelGuid)
        {
            var triggers = GetByChannel(channelGuid);
            foreach (var trigger in triggers)
            {
                trigger.SetDeleted();
                Save(trigger);
            }
        }
    }
}
