/*
 * Wraps one alarm rule for the alarm configuration screens. The constructor snapshots the rule's
 * mode and schedule, builds the mode view model, and fills the display strings, which RefreshData
 * rebuilds from the rule. Template edits go straight into the rule. The chosen mode and schedule
 * stay in AlarmRuleModeVm until GetAlarmRule copies them over. IsEdited compares the rule with the
 * snapshot, and Reload reloads the rule and retakes the snapshot. The object also serves as its
 * own IRecord, with Descripton giving a multi-line summary.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Alarm.Templates;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common.Interfaces;
using GARVOLIX.ViewModels.TwiceRecords.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules
{
    public class AlarmRuleVm : ViewModelBase, IAlarmRuleVm, IRecord<IAlarmRuleVm>
    {
        /// <summary>
        /// The wrapped rule is non-null after construction. AddTemplate, Remove and GetAlarmRule
        /// write into this same instance.
        /// </summary>
        private readonly clAlarmRule _alarmRule;
        private string _name;
        private string _eventDescription;
        private string _sourceDescription;
        private string _sourceTooltip;
        private string _triggerDescription;

        /// <summary>
        /// Mode and schedule as they were at construction or at the last Reload. IsEdited measures
        /// changes against these.
        /// </summary>
        private clSchedule _initialSchedule;
        private MarshalAlarmRuleMode _initialMode;

        /// <summary>
        /// Throws ArgumentNullException for a null rule. The snapshot is taken from the rule as
        /// passed in. RefreshData runs last and throws NotImplementedException when the rule's
        /// event type or source type has no description, so such a rule cannot be wrapped.
        /// </summary>
        public AlarmRuleVm(clAlarmRule alarmRule, ObservableCollection<clSchedule> schedules = null)
        {
            if (alarmRule == null)
            {
                throw new ArgumentNullException("alarmRule");
            }

            _alarmRule = alarmRule;

            AlarmRuleModeVm = new AlarmRuleModeVm(this, schedules);
            SetInitValues(alarmRule);

            RefreshData();
        }

        /// <summary>
        /// Compares the rule's own Mode, which only picks up the mode view model's choice once
        /// GetAlarmRule copies it back. Schedules are compared by name, not guid, and a rule with
        /// no schedule is compared against the snapshot by presence alone.
        /// </summary>
        public bool IsEdited
        {
            get
            {
                if (_alarmRule == null || AlarmRuleModeVm == null)
                {
                    return false;
                }

                return _alarmRule.Mode != _initialMode
                       || (_alarmRule.Schedule == null
                               ? _initialSchedule != null
                               : _initialSchedule == null || !_alarmRule.Schedule.Name.Equals(_initialSchedule.Name));
            }
        }

        #region Properties

        public string Name
        {
            get { return _name; }
            private set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string EventDescription
        {
            get { return _eventDescription; }
            private set
            {
                _eventDescription = value;
                RaisePropertyChanged("EventDescription");
            }
        }

        public string SourceDescription
        {
            get { return _sourceDescription; }
            private set
            {
                _sourceDescription = value;
                RaisePropertyChanged("SourceDescription");
            }
        }

        public string SourceTooltip
        {
            get { return _sourceTooltip; }
            private set
            {
                _sourceTooltip = value;
                RaisePropertyChanged("SourceTooltip");
            }
        }

        public string TriggerDescription
        {
            get { return _triggerDescription; }
            private set
            {
                _triggerDescription = value;
                RaisePropertyChanged("TriggerDescription");
            }
        }

        public Guid AlarmGuid
        {
            get { return _alarmRule.Guid; }
        }

        public MarshalAlarmEventType Type
        {
            get { return _alarmRule.Type; }
        }

        #endregion

        #region IAlarmRuleModeVm Members

        public IAlarmRuleModeVm AlarmRuleModeVm { get; private set; }

        #endregion

        /// <summary>
        /// Copies the mode view model's choice into the rule and returns the same rule instance.
        /// The schedule fields are written only in Schedule mode; in any other mode they keep their
        /// previous values.
        /// </summary>
        public clAlarmRule GetAlarmRule()
        {
            if (AlarmRuleModeVm != null)
            {
                _alarmRule.Mode = AlarmRuleModeVm.Mode;
                if (AlarmRuleModeVm.Mode == MarshalAlarmRuleMode.Schedule)
                {
                    _alarmRule.SheduleGuid = AlarmRuleModeVm.SelectedSchedule.Guid;
                    _alarmRule.Schedule = AlarmRuleModeVm.SelectedSchedule;
                }
            }
            else
            if (!_alarmRule.SheduleGuid.Equals(Guid.Empty))
            {
                _alarmRule.Schedule = clSchedule.GetByGuid(_alarmRule.SheduleGuid);
            }

            return _alarmRule;
        }

        /// <summary>
        /// Reloads the rule's properties, rebuilds the display strings, then retakes the snapshot,
        /// so afterwards IsEdited compares against the reloaded mode and schedule. The mode view
        /// model is not rebuilt here.
        /// </summary>
        public void Reload()
        {
            _alarmRule.LoadProperties();
            RefreshData();
            SetInitValues(_alarmRule);
        }

        /// <summary>
        /// Each setter raises PropertyChanged. AddTemplate and Remove do not call this method, so
        /// TriggerDescription changes only after RefreshData runs again.
        /// </summary>
        public void RefreshData()
        {
            Name = _alarmRule.Name;
            EventDescription = GetEventDescription();
            SourceDescription = GetSourceDescription(false);
            SourceTooltip = GetSourceDescription(true);
            TriggerDescription = GetTriggerDescription();
        }

        /// <summary>
        /// Passes a one-item list to the collection overload, which leaves the rule with exactly
        /// this template.
        /// </summary>
        public void AddTemplate(ITemplateVm templateVm)
        {
            AddTemplate(new List<ITemplateVm>
                {
                    templateVm
                }.AsReadOnly());
        }

        /// <summary>
        /// Makes the rule's templates match the given set by guid: it first adds those the rule
        /// lacks, then removes those the set lacks. Example: the rule holds A and B and the set
        /// holds B and C; C is added, giving A, B, C, then A is removed, leaving B and C. An empty
        /// set removes every template.
        /// </summary>
        public void AddTemplate(System.Collections.ObjectModel.ReadOnlyCollection<ITemplateVm> templates)
        {
            foreach (var template in templates)
            {
                var currentTemplate = GetTemplate(_alarmRule.Templates, template);
                if (currentTemplate == null)
                {
                    _alarmRule.Templates.Add(template.GetTemplate());
                }
            }

            // Iterates over a copy, because removing from the list being enumerated would throw
            // InvalidOperationException.
            foreach (var template in _alarmRule.Templates.ToList())
            {
                var currentTemplate = GetTemplate(templates, template);
                if (currentTemplate == null)
                {
                    _alarmRule.Templates.Remove(template);
                }
            }
        }

        /// <summary>
        /// Matches by guid, so the rule's own entry is removed even when the view model yields a
        /// different clTemplate instance. A template the rule does not hold is ignored.
        /// </summary>
        public void Remove(ITemplateVm templateVm)
        {
            var template = GetTemplate(_alarmRule.Templates, templateVm);
            if (template != null)
            {
                _alarmRule.Templates.Remove(template);
            }
        }

        /// <summary>
        /// A null source is never equal; otherwise the comparison is left to the rule source's
        /// Equals.
        /// </summary>
        public bool SourceEquals(Client.Alarm.Rules.Base.clAlarmSourceBase source)
        {
            if (source == null)
            {
                return false;
            }

            return _alarmRule.Source.Equals(source);
        }

        /// <summary>
        /// False whenever the rule has no templates. With templates, a detection source that has a
        /// channel allows the change only if that channel can detect motion; any other source, or a
        /// detection source without a channel, allows it.
        /// </summary>
        public bool CanChangeAlarmRuleMode
        {
            get 
            {
                var enabled = false;

                var sourcedetection = _alarmRule.Source as GARVOLIX.Client.Alarm.Rules.Sources.clAlarmSourceDetection;
                if (sourcedetection == null || sourcedetection.Channel == null)
                {
                    enabled = true;
                }
                else
                {
                    enabled = sourcedetection.Channel.CanDetectMotion;
                }
                return _alarmRule.Templates.Any() ? enabled:false; 
            }
        }

        #region Private Methods

        /// <summary>
        /// Any type other than Detection, External or Input throws NotImplementedException, which
        /// also makes RefreshData and Descripton throw.
        /// </summary>
        private string GetEventDescription()
        {
            switch (_alarmRule.Type)
            {
                case MarshalAlarmEventType.Detection:
                    {
                        return Resources.WizardAlarmTemplateStepVm_Detection;
                    }
                case MarshalAlarmEventType.External:
                    {
                        return Resources.WizardAlarmTemplateStepVm_External;
                    }
                case MarshalAlarmEventType.Input:
                    {
                        return Resources.WizardAlarmTemplateStepVm_Input;
                    }
                default:
                    {
                        throw new NotImplementedException();
                    }
            }
        }


        /// <summary>
        /// The short form is used for SourceDescription and the record text, the tooltip form for
        /// SourceTooltip. The short formats skip argument {0}, the server's display name: detection
        /// reads "device name: channel name", input reads "device name: input number", and external
        /// is the user's login. A missing channel, device or user gives an empty string; a null
        /// source or one of any other type reaches the final throw.
        /// </summary>
        private string GetSourceDescription(bool isTooltip = false)
        {
            if (_alarmRule.Source is clAlarmSourceDetection)
            {
                var sourceDetection = _alarmRule.Source as clAlarmSourceDetection;

                var channel = sourceDetection.Channel;

                if (channel == null)
                {
                    return string.Empty;
                }

                var format = isTooltip ? Resources.AlarmRuleVm_SourceDetection_ToolTip : "{1}: {2}";

                return string.Format(format, channel.Server.DisplayName,
                                    channel.CoupledDevice.Name,
                                    channel.Name);
            }
            else
            if (_alarmRule.Source is clAlarmSourceExternal)
            {
                var sourceExternal = _alarmRule.Source as clAlarmSourceExternal;

                var user = sourceExternal.User;

                if (user == null)
                {
                    return string.Empty;
                }

                var format = isTooltip ? Resources.AlarmRuleVm_SourceExternal : "{0}";

                return string.Format(format, user.Login);
            }
            else
            if (_alarmRule.Source is clAlarmSourceInput)
            {
                var sourceInput = _alarmRule.Source as clAlarmSourceInput;

                var device = sourceInput.Device;

                if (device == null)
                {
                    return string.Empty;
                }

                var format = isTooltip ? Resources.AlarmRuleVm_SourceInput_ToolTip :"{1}: {2}";

                return string.Format(format, device.Server.DisplayName,
                        device.Name,
                        sourceInput.AlarmInputNumber);
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Name first, then one resource-formatted line each for event type, source, templates and
        /// mode, every line ending in a line break.
        /// </summary>
        private string GetRecordDescription()
        {
            var message = new StringBuilder();

            message.AppendLine(Name);
            message.AppendLine(string.Format(Resources.AlarmRuleVm_RecordType, GetEventDescription()));
            message.AppendLine(string.Format(Resources.AlarmRuleVm_RecordSource, GetSourceDescription(false)));
            message.AppendLine(string.Format(Resources.AlarmRuleVm_RecordTrigger, GetTriggerDescription()));

            message.AppendLine(string.Format(Resources.AlarmRuleVm_RecordMode, GetModeDescription()));

            return message.ToString();
        }

        /// <summary>
        /// Joins template names with ", ", e.g. templates named Door and Motion give "Door,
        /// Motion". With no templates, the resource text for an empty list is returned instead.
        /// </summary>
        private string GetTriggerDescription()
        {
            if (!_alarmRule.Templates.Any())
            {
                return Resources.AlarmRuleVm_EmptyTemplates;
            }

            var message = new StringBuilder();

            foreach (var template in _alarmRule.Templates)
            {
                // The separator goes before every name but the first.
                if (message.Length > 0)
                {
                    message.Append(", ");
                }

                message.Append(template.Name);
            }

            return message.ToString();
        }

        /// <summary>
        /// The mode comes from the mode view model and may already differ from the rule's Mode. The
        /// schedule name comes from the rule, which changes only in GetAlarmRule; a missing
        /// schedule gives an empty name.
        /// </summary>
        private string GetModeDescription()
        {
            switch (AlarmRuleModeVm.Mode)
            {
                case MarshalAlarmRuleMode.Active:
                    {
                        return Resources.AlarmRuleVm_ModeActiveDescription;
                    }

                case MarshalAlarmRuleMode.Disable:
                    {
                        return Resources.AlarmRuleVm_ModeDisableDescription;
                    }

                case MarshalAlarmRuleMode.Schedule:
                    {
                        var scheduleName = _alarmRule.Schedule != null ? _alarmRule.Schedule.Name : string.Empty;
                        return string.Format(Resources.AlarmRuleVm_ModeScheduleDescription, scheduleName);
                    }
                default:
                    {
                        throw new NotImplementedException();
                    }
            }
        }

        /// <summary>
        /// Resolves the view model to its clTemplate and returns the list entry with the same Guid,
        /// or null.
        /// </summary>
        private clTemplate GetTemplate(List<clTemplate> templates, ITemplateVm templateVm)
        {
            var template = templateVm.GetTemplate();

            return templates.FirstOrDefault(tVm => tVm.Guid == template.Guid);
        }

        /// <summary>
        /// Returns the view model whose TemplateGuid equals the template's Guid, or null.
        /// </summary>
        private ITemplateVm GetTemplate(ReadOnlyCollection<ITemplateVm> templates, clTemplate template)
        {
            return templates.FirstOrDefault(tVm => tVm.TemplateGuid == template.Guid);
        }

        /// <summary>
        /// Called at construction and after Reload.
        /// </summary>
        private void SetInitValues(clAlarmRule alarmRule)
        {
            _initialSchedule = alarmRule.Schedule;
            _initialMode = alarmRule.Mode;
        }
        #endregion

        #region IRecord Members

        /// <summary>
        /// Get returns this same instance.
        /// </summary>
        public IAlarmRuleVm Get
        {
            get { return this; }
        }

        /// <summary>
        /// Rebuilt on every read from the current state of the rule and the mode view model.
        /// </summary>
        public string Descripton
        {
            get { return GetRecordDescription(); }
        }
        #endregion
    }
}
