/*
 * Serializable base for alarm sources that holds the owning rule by Guid and by reference. The
 * KnownType attributes let data contract serialization carry the detection, external and input
 * subclasses wherever this base type is declared.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base
{
    [Serializable]
    [KnownType(typeof(MarshalAlarmSourceDetection))]
    [KnownType(typeof(MarshalAlarmSourceExternal))]
    [KnownType(typeof(MarshalAlarmSourceInput))]
    public class MarshalAlarmSourceBase : MarshalObject
    {
        private Guid _alarmRuleGuid;
        private MarshalAlarmRule _alarmRule;

        public Guid AlarmRuleGuid
        {
            get { return _alarmRuleGuid; }
            set { _alarmRuleGuid = value; }
        }

        public MarshalAlarmRule AlarmRule
        {
            get { return _alarmRule; }
            set { _alarmRule = value; }
        }
    }
}
