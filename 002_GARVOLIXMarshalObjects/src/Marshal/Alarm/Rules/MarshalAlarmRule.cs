/*
 * Serializable alarm rule: a named rule with a mode, an event type, a schedule referenced both by
 * Guid and by object, a single alarm source and a list of templates. It only stores values;
 * nothing here keeps the Guid and the schedule reference in step.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Schedule;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules
{
    [Serializable]
    public class MarshalAlarmRule : MarshalObject
    {
        private Guid _sheduleGuid;
        private MarshalSchedule _schedule;
        private MarshalAlarmRuleMode _mode;

        private string _name;
        private MarshalAlarmEventType _type;        

        /// <summary>
        /// Holds any MarshalAlarmSourceBase subtype; MarshalAlarmHelper.GetSource recovers the
        /// concrete type.
        /// </summary>
        private MarshalAlarmSourceBase _source;        

        public Guid SheduleGuid
        {
            get { return _sheduleGuid; }
            set { _sheduleGuid = value; }
        }

        public MarshalSchedule Schedule
        {
            get { return _schedule; }
            set { _schedule = value; }
        }

        public MarshalAlarmRuleMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public MarshalAlarmEventType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public MarshalAlarmSourceBase Source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// Starts as an empty list so a new rule can add templates at once, but the setter can
        /// still replace it with null.
        /// </summary>
        private List<MarshalTemplate> _templates = new List<MarshalTemplate>();
        
        public List<MarshalTemplate> Templates
        {
            get { return _templates; }
            set { _templates = value; }
        }
    }
}
