/*
 * Client-side base for alarm rule sources. It copies the shared identity and state fields to and
 * from marshal objects and keeps a link to the owning rule. Create picks the concrete client type
 * that matches the kind of an incoming marshal, and each subclass builds its own marshal through
 * CreateMarshal and FillMarshal.
 */
using System;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.Client.Alarm.Rules.Base
{
    /// <summary>
    /// The client's face of what raises an alarm rule (MarshalAlarmSourceBase).
    /// </summary>
    public abstract class clAlarmSourceBase : clObject
    {
        private clAlarmRule _alarmRule;

        /// <summary>
        /// Holds the rule's id even when no clAlarmRule object is attached, for example right after
        /// UpdateBase.
        /// </summary>
        public Guid AlarmRuleGuid { get; set; }

        public clAlarmRule AlarmRule
        {
            get { return _alarmRule; }
            // Assigning a rule also copies its Guid into AlarmRuleGuid. Assigning null clears the
            // link but leaves the last Guid in place.
            set
            {
                _alarmRule = value;
                if (_alarmRule != null)
                {
                    AlarmRuleGuid = _alarmRule.Guid;
                }
            }
        }

        /// <summary>
        /// Copies the id, the three state flags and the rule Guid from the marshal. It leaves
        /// AlarmRule itself unset.
        /// </summary>
        protected void UpdateBase(MarshalAlarmSourceBase mSource)
        {
            Guid = mSource.Guid;
            IsCreated = mSource.IsCreated;
            IsEdited = mSource.IsEdited;
            IsDeleted = mSource.IsDeleted;
            AlarmRuleGuid = mSource.AlarmRuleGuid;
        }

        /// <summary>
        /// Fills the base fields on the marshal it is given and returns that same instance typed as
        /// T, so subclasses can pass a new marshal straight through. An attached rule's Guid takes
        /// precedence over the stored AlarmRuleGuid.
        /// </summary>
        protected T FillMarshal<T>(T mSource) where T : MarshalAlarmSourceBase
        {
            mSource.Guid = Guid;
            mSource.IsCreated = IsCreated;
            mSource.IsEdited = IsEdited;
            mSource.IsDeleted = IsDeleted;
            mSource.AlarmRuleGuid = AlarmRule != null ? AlarmRule.Guid : AlarmRuleGuid;
            return mSource;
        }

        public abstract MarshalAlarmSourceBase CreateMarshal();

        /// <summary>
        /// The client face matching the marshal's kind; null for no source.
        /// </summary>
        public static clAlarmSourceBase Create(MarshalAlarmSourceBase mSource)
        {
            // Null or an unrecognized marshal type fails every 'is' test and ends in null.
            if (mSource is MarshalAlarmSourceDetection)
            {
                return new clAlarmSourceDetection((MarshalAlarmSourceDetection)mSource);
            }
            if (mSource is MarshalAlarmSourceInput)
            {
                return new clAlarmSourceInput((MarshalAlarmSourceInput)mSource);
            }
            if (mSource is MarshalAlarmSourceExternal)
            {
                return new clAlarmSourceExternal((MarshalAlarmSourceExternal)mSource);
            }
            return null;
        }
    }
}
