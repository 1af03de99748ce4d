/*
 * Exposes alarm rule operations by forwarding each call to an IAlarmRuleImp resolved from the
 * service container when the facade is constructed. The facade keeps no other state and adds no
 * checks. The one difference from the implementation's signatures is GetByGuid, which fixes the
 * implementation's second argument to true.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.TaskServerFacade.Alarm
{
    public class AlarmRuleFacade : IAlarmRuleFacade
    {
        /// <summary>
        /// The initializer runs at construction, so the container must already be registered, as
        /// both starters do at startup, before any facade is created.
        /// </summary>
        private readonly IAlarmRuleImp _alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();

        public List<MarshalAlarmRule> GetAll()
        {
            return _alarmRuleImp.GetAll();
        }

        public List<MarshalAlarmRule> GetExternalAll()
        {
            return _alarmRuleImp.GetExternalAll();
        }

        public Guid Save(MarshalAlarmRule mRule)
        {
            return _alarmRuleImp.Save(mRule);
        }

        public MarshalAlarmRule GetByGuid(Guid guid)
        {
            // The second argument is always true, so callers of the facade cannot choose the other
            // value.
            return _alarmRuleImp.GetByGuid(guid, true);
        }

        public bool IsScheduleUsedInRules(Guid scheduleGuid)
        {
            return _alarmRuleImp.IsScheduleUsedInRules(scheduleGuid);
        }

        /// <summary>
        /// The input list and the resulting dictionary are passed through as the implementation
        /// handles them.
        /// </summary>
        public Dictionary<MarshalAlarmRule, MarshalAlarmRule> GetTwiceAlarmRules(List<MarshalAlarmRule> alarmRules)
        {
            return _alarmRuleImp.GetTwiceAlarmRules(alarmRules);
        }

        public void Save(List<MarshalAlarmRule> alarmRules)
        {
            _alarmRuleImp.Save(alarmRules);
        }

        /// <summary>
        /// Two overloads identify the channel either by its guid or by its marshalled object, and
        /// both forward the same isCreate flag.
        /// </summary>
        public void SecuritySave(Guid channelGuid, bool isCreate)
        {
            _alarmRuleImp.SecuritySave(channelGuid, isCreate);
        }

        public void SecuritySave(MarshalChannel channel, bool isCreate)
        {
            _alarmRuleImp.SecuritySave(channel, isCreate);
        }

        public void AlarmSetChannel(Guid channelGuid, bool isSet)
        {
            _alarmRuleImp.AlarmSetChannel(channelGuid, isSet);
        }

        public bool IsSecurityOnGuard(Guid channelGuid)
        {
            return _alarmRuleImp.IsSecurityOnGuard(channelGuid);
        }

        /// <summary>
        /// The guid is passed alongside the name, which lets the implementation tell an existing
        /// rule from a new one.
        /// </summary>
        public bool CheckUniqueName(string name, Guid guid)
        {
            return _alarmRuleImp.CheckUniqueName(name, guid);
        }
    }
}
