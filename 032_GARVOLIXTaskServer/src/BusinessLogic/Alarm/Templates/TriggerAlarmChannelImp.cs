/*
 * Alarm-channel trigger service built on the shared channel trigger base. It adds the removal of
 * every trigger linked to one channel. Matching triggers are loaded and filled, then each is
 * marked deleted and passed through the inherited Save.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates
{
    class TriggerAlarmChannelImp : TriggerChannelBaseImp<MarshalTriggerAlarmChannel, ITriggerAlarmChannelRepository>,
        ITriggerAlarmChannelImp
    {
        public void RemoveByChannel(Guid channelGuid)
        {
            var triggers = GetByChannel(channelGuid);
            foreach (var trigger in triggers)
            {
                trigger.SetDeleted();
                Save(trigger);
            }
        }

        /// <summary>
        /// This reads through _repository and calls FillData on each result before returning the
        /// list.
        /// </summary>
        private List<MarshalTriggerAlarmChannel> GetByChannel(Guid channelGuid)
        {
            var triggers = _repository.GetByChannel(channelGuid);
            foreach (var trigger in triggers)
            {
                FillData(trigger);
            }
            return triggers;
        }
    }
}
