/*
 * Puts one facade over eight trigger services, one for each concrete trigger type: record, alarm
 * and preset-transfer triggers (each in a channel and an event form), open-window triggers and
 * play-sound triggers. GetByGuid asks each service in a fixed order and returns the first hit.
 * Save chooses the service by the trigger's exact runtime type and runs inside a Tx. GetTriggers
 * joins the results of every service for one template. DeleteConfigClient sends the removal to
 * every service. Surveillance-grid cleanup reaches only the open-window service.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.Core.Trx;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates
{
    
    internal class AlarmTemplateTriggerImp : IAlarmTemplateTriggerImp, IAlarmTemplateTriggerFacade
    {
        /// <summary>
        /// There is one service field per trigger type, each resolved from the container when the
        /// facade is built.
        /// </summary>
        private readonly ITriggerRecordChannelImp _templateRecordChannelImp = IoCServiceServer.Instance.Get<ITriggerRecordChannelImp>();
        private readonly ITriggerRecordEventImp _templateRecordEventImp = IoCServiceServer.Instance.Get<ITriggerRecordEventImp>();
        private readonly ITriggerAlarmChannelImp _templateAlarmChannelImp = IoCServiceServer.Instance.Get<ITriggerAlarmChannelImp>();
        private readonly ITriggerAlarmEventImp _templateAlarmEventImp = IoCServiceServer.Instance.Get<ITriggerAlarmEventImp>();
        private readonly ITriggerOpenWindowImp _templateOpenWindowImp = IoCServiceServer.Instance.Get<ITriggerOpenWindowImp>();
        private readonly ITriggerPlaySoundImp _templatePlaySoundImp = IoCServiceServer.Instance.Get<ITriggerPlaySoundImp>();
       private readonly ITriggerPresetTransferImp _templatePresetTransferImp = IoCServiceServer.Instance.Get<ITriggerPresetTransferImp>();
       private readonly ITriggerPresetTransferEventImp _templatePresetTransferEventImp = IoCServiceServer.Instance.Get<ITriggerPresetTransferEventImp>();

        /// <summary>
        /// The services are asked in sequence. For example, a Guid that belongs to a play-sound
        /// trigger misses five times and is found on the sixth call. If two services returned a
        /// trigger for the same Guid, the earlier one in this order would win.
        /// </summary>
        public MarshalTriggerBase GetByGuid(Guid guid)
        {
            MarshalTriggerRecordChannel mRecordChannel = _templateRecordChannelImp.GetByGuid(guid);
            if (mRecordChannel != null) return mRecordChannel;

            MarshalTriggerRecordEvent mRecordEvent = _templateRecordEventImp.GetByGuid(guid);
            if (mRecordEvent != null) return mRecordEvent;

            MarshalTriggerAlarmChannel mAlarmChannel = _templateAlarmChannelImp.GetByGuid(guid);
            if (mAlarmChannel != null) return mAlarmChannel;

            MarshalTriggerAlarmEvent mAlarmEvent = _templateAlarmEventImp.GetByGuid(guid);
            if (mAlarmEvent != null) return mAlarmEvent;

            MarshalTriggerOpenWindow mOpenWindow = _templateOpenWindowImp.GetByGuid(guid);
            if (mOpenWindow != null) return mOpenWindow;

            MarshalTriggerPlaySound mPlaySound = _templatePlaySoundImp.GetByGuid(guid);
            if (mPlaySound != null) return mPlaySound;

            MarshalTriggerPresetTransferChannel mPresetTransferChannel = _templatePresetTransferImp.GetByGuid(guid);
            if (mPresetTransferChannel != null) return mPresetTransferChannel;

            MarshalTriggerPresetTransferEvent mPresetTransferEvent = _templatePresetTransferEventImp.GetByGuid(guid);
            if (mPresetTransferEvent != null) return mPresetTransferEvent;
            
            // When no service knows the Guid, null is returned.
            return null;
        }

        public Guid Save(MarshalTriggerBase mTrigger)
        {
            // The type dispatch runs through the Tx wrapper's RequiredReadUncommitted, and the
            // Guid that the chosen service's Save produces is passed back to the caller.
            var tx = new Tx();
        
            return tx.RequiredReadUncommitted(() =>
            {

                // Matching uses the exact type from GetType, not "is". A subclass of a listed type
                // therefore matches no branch and reaches the throw. mTrigger must not be null,
                // because GetType is called on it.
                var mType = mTrigger.GetType();
                if (mType == typeof(MarshalTriggerRecordChannel)) return _templateRecordChannelImp.Save(mTrigger as MarshalTriggerRecordChannel);
                if (mType == typeof(MarshalTriggerRecordEvent)) return _templateRecordEventImp.Save(mTrigger as MarshalTriggerRecordEvent);
                if (mType == typeof(MarshalTriggerAlarmChannel)) return _templateAlarmChannelImp.Save(mTrigger as MarshalTriggerAlarmChannel);
                if (mType == typeof(MarshalTriggerAlarmEvent)) return _templateAlarmEventImp.Save(mTrigger as MarshalTriggerAlarmEvent);
                if (mType == typeof(MarshalTriggerOpenWindow)) return _templateOpenWindowImp.Save(mTrigger as MarshalTriggerOpenWindow);
                if (mType == typeof(MarshalTriggerPlaySound)) return _templatePlaySoundImp.Save(mTrigger as MarshalTriggerPlaySound);
                if (mType == typeof(MarshalTriggerPresetTransferChannel)) return _templatePresetTransferImp.Save(mTrigger as MarshalTriggerPresetTransferChannel);
                if (mType == typeof(MarshalTriggerPresetTransferEvent) ) return _templatePresetTransferEventImp.Save(mTrigger as MarshalTriggerPresetTransferEvent);
                // Any trigger type not listed above fails with NotImplementedException.
                throw new NotImplementedException();

            });
        }

        /// <summary>
        /// The combined list is grouped by trigger type, in the order of these calls, and not by
        /// any ordering field.
        /// </summary>
        public List<MarshalTriggerBase> GetTriggers(Guid guid)
        {
            var lTriggers = new List<MarshalTriggerBase>();
            lTriggers.AddRange(_templateRecordChannelImp.GetByTemplate(guid));
            lTriggers.AddRange(_templateRecordEventImp.GetByTemplate(guid));
            lTriggers.AddRange(_templateAlarmChannelImp.GetByTemplate(guid));
            lTriggers.AddRange(_templateAlarmEventImp.GetByTemplate(guid));
            lTriggers.AddRange(_templateOpenWindowImp.GetByTemplate(guid));
            lTriggers.AddRange(_templatePlaySoundImp.GetByTemplate(guid));
            lTriggers.AddRange(_templatePresetTransferImp.GetByTemplate(guid));
            lTriggers.AddRange(_templatePresetTransferEventImp.GetByTemplate(guid));
            return lTriggers;
        }

        /// <summary>
        /// The config client is removed from every trigger type in turn. Each service also runs its
        /// own cleanup of triggers that are left pointing only at that client.
        /// </summary>
        public void DeleteConfigClient(Guid configClientGuid)
        {
            _templateRecordChannelImp.DeleteConfigClient(configClientGuid);
            _templateRecordEventImp.DeleteConfigClient(configClientGuid);
            _templateAlarmChannelImp.DeleteConfigClient(configClientGuid);
            _templateAlarmEventImp.DeleteConfigClient(configClientGuid);
            _templateOpenWindowImp.DeleteConfigClient(configClientGuid);
            _templatePlaySoundImp.DeleteConfigClient(configClientGuid);
            _templatePresetTransferImp.DeleteConfigClient(configClientGuid);
            _templatePresetTransferEventImp.DeleteConfigClient(configClientGuid);
        }

        public void DeleteTriggersWithSurvGrid(Guid survGrid)
        {
            // Only open-window triggers are removed by surveillance grid here. No other trigger
            // type is touched.
            _templateOpenWindowImp.DeleteTriggersWithSurvGrid(survGrid);
        }
    }
}
