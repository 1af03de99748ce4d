/*
 * Loads the detection alarm sources tied to a channel and fills each one with its channel, that
 * channel's coupled device and its alarm rule, all fetched from services obtained through
 * IoCServiceServer. GetByChannelGuid and GetSecurityByChannelGuid query the repository and pass
 * each result through SourceFillData. RemoveLinkedAlarmRulesForChannel reuses GetByChannelGuid to
 * reach every linked rule, then marks each one deleted and saves it. BeforeSaveFillData resolves
 * the channel before a save, so the stored channel Guid is the Guid of the loaded channel.
 */
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules.Base;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules
{
    
    internal class AlarmSourceDetectionImp : AlarmSourceBaseImp<MarshalAlarmSourceDetection, IAlarmSourceDetectionRepository>, IAlarmSourceDetectionImp
    {
        /// <summary>
        /// Both services are resolved once, when the instance is built, and are shared by every
        /// call on it.
        /// </summary>
        private readonly IChannelImp _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
        private readonly IDeviceImp _deviceImp = IoCServiceServer.Instance.Get<IDeviceImp>();

        public List<MarshalAlarmSourceDetection> GetByChannelGuid(System.Guid guid)
        {
            List<MarshalAlarmSourceDetection> lMSources = _sourceRepository.GetByChannelGuid(guid);
            foreach (MarshalAlarmSourceDetection mSource in lMSources)
            {
                // Each source is filled in place, so the list that is returned holds the filled
                // objects.
                SourceFillData(mSource);
            }
            return lMSources;
        }

        public MarshalAlarmSourceDetection GetSecurityByChannelGuid(System.Guid guid)
        {
            MarshalAlarmSourceDetection lMSources = _sourceRepository.GetSecurityByChannelGuid(guid);
            // The repository may return no source, so the fill step runs only when one was found.
            if (lMSources != null) SourceFillData(lMSources);
            return lMSources;
        }

        public void RemoveLinkedAlarmRulesForChannel(System.Guid channelGuid)
        {            
            // The rule service is resolved on each call, not held in a field.
            var alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
            var alarmSourceDetections = GetByChannelGuid(channelGuid);
            foreach (var alarmSourceDetection in alarmSourceDetections)
            {
                var mAlarmRule = alarmRuleImp.GetByGuid(alarmSourceDetection.AlarmRuleGuid, true);
                // The rule is soft-deleted: it is flagged, then persisted through the rule
                // service's Save.
                mAlarmRule.SetDeleted();
                alarmRuleImp.Save(mAlarmRule);
            }
        }

        protected override void BeforeSaveFillData(MarshalAlarmSourceDetection mSource)
        {
            MarshalChannel mChannel = _channelImp.GetByGuid(mSource.GuidChannel, true);
            mSource.Channel = mChannel;
            // GuidChannel is overwritten with the Guid of the channel that was actually loaded.
            mSource.GuidChannel = mChannel.Guid;
        }

        protected override void SourceFillData(MarshalAlarmSourceDetection mSource)
        {
            if (mSource == null) return;
            mSource.Channel = _channelImp.GetByGuid(mSource.GuidChannel, true);

            // The device is fetched only when the loaded channel has no coupled device yet.
            if (mSource.Channel.CoupledDevice == null)
                mSource.Channel.CoupledDevice = _deviceImp.GetByGuid(mSource.Channel.DeviceGuid, true);

            mSource.GuidChannel = mSource.Channel.Guid;
            
            if (mSource.AlarmRule == null)
            {
                var alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
                mSource.AlarmRule = alarmRuleImp.GetByGuid(mSource.AlarmRuleGuid, false);
                // This sets a back-reference so the loaded rule points to the source that loaded
                // it.
                mSource.AlarmRule.Source = mSource;
            }
        }
    }
}
