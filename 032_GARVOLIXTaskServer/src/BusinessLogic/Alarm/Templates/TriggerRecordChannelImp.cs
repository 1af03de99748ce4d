/*
 * Record-channel trigger service built on the channel trigger base. It exposes a lookup of
 * triggers by channel and the removal of those triggers. Removal reuses the lookup, then marks
 * each trigger deleted and saves it through the inherited Save.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates
{
    class TriggerRecordChannelImp : TriggerChannelBaseImp<MarshalTriggerRecordChannel, ITriggerRecordChannelRepository>,
        ITriggerRecordChannelImp
    {
        /// <summary>
        /// This reads through _triggerRepository and runs FillData on each trigger before returning
        /// the same list.
        /// </summary>
        public List<MarshalTriggerRecordChannel> GetByChannel(Guid channelGuid)
        {
            var triggers = _triggerRepository.GetByChannel(channelGuid);
            foreach (var trigger in triggers)
            {
                FillData(trigger);
            }
            return triggers;
        }

        /// <summary>
        /// Each trigger linked to the channel is flagged deleted, then saved individually.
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
