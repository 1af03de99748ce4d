/*
 * Serves alarm sources raised externally and linked to a user, on top of the shared source base.
 * Reads by user Guid, like the base reads, pass every source through SourceFillData.
 * SourceFillData attaches the user and the owning alarm rule.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules.Base;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules
{
    internal class AlarmSourceSourceExternalImp : AlarmSourceBaseImp<MarshalAlarmSourceExternal, IAlarmSourceExternalRepository>, IAlarmSourceExternalImp
    {
        private readonly IUserImp _userRepository = IoCServiceServer.Instance.Get<IUserImp>();

        public List<MarshalAlarmSourceExternal> GetByUserGuid(Guid guid)
        {
            var mSourceOfRule = _sourceRepository.GetByUserGuid(guid);

            foreach (var mSource in mSourceOfRule)
            {
                SourceFillData(mSource);
            }

            return mSourceOfRule;
        }

        protected override void SourceFillData(MarshalAlarmSourceExternal mSource)
        {
            if (mSource == null)
            {
                return;
            }

            // The user lookup is skipped for Guid.Empty, leaving User as it was.
            if (mSource.UserGuid != Guid.Empty)
                mSource.User = _userRepository.GetByGuid(mSource.UserGuid);

            // The rule is loaded only when absent, with its second argument false. It is then
            // given a back-link so rule and source reference each other.
            if (mSource.AlarmRule == null)
            {
                var alarmRuleImp = IoCServiceServer.Instance.Get<IAlarmRuleImp>();
                mSource.AlarmRule = alarmRuleImp.GetByGuid(mSource.AlarmRuleGuid, false);
                mSource.AlarmRule.Source = mSource;
            }
        }
    }
}
