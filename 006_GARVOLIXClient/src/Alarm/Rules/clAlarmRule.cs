/*
 * Client-side alarm rule. It loads from and saves to the alarm rule facade through
 * MarshalAlarmRule, converting its source, schedule and templates both ways. Assigning a source
 * links that source back to this rule. Save sends the marshal and then marks the rule and its
 * source as saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Schedule;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;

namespace GARVOLIX.Client.Alarm
{
    /// <summary>
    /// The client's face of an alarm rule (MarshalAlarmRule): what raises it (its source), when it
    /// is on (mode and schedule) and the templates it starts.
    /// </summary>
    public class clAlarmRule : clObject
    {
        private clAlarmSourceBase _source;
        /// <summary>
        /// Starts as an empty list, so a rule built with the parameterless constructor can add
        /// templates and be marshalled straight away.
        /// </summary>
        private List<clTemplate> _templates = new List<clTemplate>();

        public string Name { get; set; }

        public MarshalAlarmRuleMode Mode { get; set; }

        public MarshalAlarmEventType Type { get; set; }

        /// <summary>
        /// Holds the schedule's id when no clSchedule object is attached; CreateMarshal uses it
        /// only in that case.
        /// </summary>
        public Guid SheduleGuid { get; set; }

        public clSchedule Schedule { get; set; }

        /// <summary>
        /// The source knows the rule it belongs to.
        /// </summary>
        public clAlarmSourceBase Source
        {
            get { return _source; }
            set
            {
                _source = value;
                if (_source != null)
                {
                    _source.AlarmRule = this;
                }
            }
        }

        public List<clTemplate> Templates
        {
            get { return _templates; }
            set { _templates = value; }
        }

        public clAlarmRule()
        {
        }

        public clAlarmRule(MarshalAlarmRule mRule)
        {
            // All fields are filled from the marshal through Update, the same path LoadProperties
            // uses to refresh.
            Update(mRule);
        }

        private void Update(MarshalAlarmRule mRule)
        {
            Guid = mRule.Guid;
            IsCreated = mRule.IsCreated;
            IsEdited = mRule.IsEdited;
            IsDeleted = mRule.IsDeleted;
            Name = mRule.Name;
            Mode = mRule.Mode;
            Type = mRule.Type;
            SheduleGuid = mRule.SheduleGuid;
            Schedule = mRule.Schedule != null ? new clSchedule(mRule.Schedule) : null;
            // Assigned through the Source property, so the new source's AlarmRule points back to
            // this rule. An unknown or null source gives null.
            Source = clAlarmSourceBase.Create(mRule.Source);
            // A marshal without templates gives an empty list, so Templates is not null after a
            // load.
            Templates = mRule.Templates != null
                            ? mRule.Templates.Select(mTemplate => new clTemplate(mTemplate)).ToList()
                            : new List<clTemplate>();
        }

        public MarshalAlarmRule CreateMarshal()
        {
            // Schedule.Guid is preferred over SheduleGuid when a schedule object is attached, and
            // a null source is sent as null.
            var mRule = new MarshalAlarmRule
                            {
                                Guid = Guid,
                                IsCreated = IsCreated,
                                IsEdited = IsEdited,
                                IsDeleted = IsDeleted,
                                Name = Name,
                                Mode = Mode,
                                Type = Type,
                                SheduleGuid = Schedule != null ? Schedule.Guid : SheduleGuid,
                                Source = Source != null ? Source.CreateMarshal() : null
                            };
            // Each template builds its own marshal, and the order of Templates is kept.
            mRule.Templates = Templates.Select(template => template.CreateMarshal()).ToList();
            return mRule;
        }

        public override void LoadProperties()
        {
            // Reloads by Guid. A null reply leaves the rule as it is.
            var mRule = ProcessManager.GetAlarmRuleFacade().GetByGuid(Guid);
            if (mRule != null)
            {
                Update(mRule);
            }
        }

        public void Save()
        {
            // The Guid is replaced with the one the facade returns before the flags are reset.
            Guid = ProcessManager.GetAlarmRuleFacade().Save(CreateMarshal());
            SetSavedOK();
        }

        public override void SetSavedOK()
        {
            // Marks the source as saved along with the rule; templates are not marked here.
            base.SetSavedOK();
            if (Source != null)
            {
                Source.SetSavedOK();
            }
        }

        public static List<clAlarmRule> GetAll()
        {
            // Each marshal returned by the facade becomes a new clAlarmRule, so the list holds
            // fresh objects on every call.
            return ProcessManager.GetAlarmRuleFacade().GetAll().Select(mRule => new clAlarmRule(mRule)).ToList();
        }

        public override string ToString()
        {
            // Shows the rule's name wherever it is turned into text.
            return Name;
        }
    }
}
