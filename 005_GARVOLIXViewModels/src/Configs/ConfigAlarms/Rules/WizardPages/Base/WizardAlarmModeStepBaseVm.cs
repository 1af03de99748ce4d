using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base
{
    /// <summary>
    /// Базовый класс последнего шага: режим работы правила. Finishing it writes the rules: one rule
    /// per chosen source.
    /// </summary>
    public abstract class WizardAlarmModeStepBaseVm : WizardAlarmRulePageBase
    {
        protected WizardAlarmModeStepBaseVm(int number, IWizardAlarmRules wisardAlarmRules)
            : base(number, wisardAlarmRules)
        {
        }

        public override string DisplayName
        {
            get { return Resources.WisardAlarmModeStepBaseVm_DisplayName; }
        }

        /// <summary>
        /// The mode view model of the rule being edited (or of the new rule).
        /// </summary>
        public IAlarmRuleModeVm AlarmRuleModeVm
        {
            get { return _wisardAlarmRules.AlarmRuleModeVm; }
        }

        /// <summary>
        /// The schedule mode needs a schedule.
        /// </summary>
        public override bool IsValid()
        {
            return AlarmRuleModeVm.Mode != MarshalAlarmRuleMode.Schedule || AlarmRuleModeVm.SelectedSchedule != null;
        }

        /// <summary>
        /// Takes the mode, saves one rule for each source and hands them to the wizard as its
        /// result; a stored rule that dropped out of the result is deleted.
        /// </summary>
        public override void ApplyChanges()
        {
            var schedule = AlarmRuleModeVm.Mode == MarshalAlarmRuleMode.Schedule ? AlarmRuleModeVm.SelectedSchedule : null;
            _wisardAlarmRules.AddMode(AlarmRuleModeVm.Mode, schedule);
            _wisardAlarmRules.AddResult(CreateRules(schedule));

            foreach (var removed in _wisardAlarmRules.GetRemovedResult())
            {
                var rule = removed.GetAlarmRule();
                if (!rule.IsCreated)
                {
                    rule.Save();
                }
            }
        }

        /// <summary>
        /// A rule of the current result whose source is still chosen is kept (the edited rule);
        /// any other source gets a new rule. Each gets the wizard's name, type, templates, mode
        /// and schedule.
        /// </summary>
        private List<IAlarmRuleVm> CreateRules(GARVOLIX.Client.Schedule.clSchedule schedule)
        {
            var result = new List<IAlarmRuleVm>();
            var current = _wisardAlarmRules.GetResult();

            foreach (var source in _wisardAlarmRules.Sources)
            {
                var ruleVm = current.FirstOrDefault(r => r.SourceEquals(source));
                if (ruleVm != null)
                {
                    if (!ruleVm.GetAlarmRule().IsCreated)
                    {
                        ruleVm.GetAlarmRule().SetEdited();
                    }
                }
                else
                {
                    ruleVm = new AlarmRuleVm(new clAlarmRule
                                                 {
                                                     IsCreated = true,
                                                     Guid = Guid.NewGuid(),
                                                     Type = _wisardAlarmRules.Type,
                                                     Source = source
                                                 });
                }

                var rule = ruleVm.GetAlarmRule();
                rule.Name = _wisardAlarmRules.Name;
                rule.Type = _wisardAlarmRules.Type;
                rule.Mode = AlarmRuleModeVm.Mode;
                if (schedule != null)
                {
                    rule.Schedule = schedule;
                    rule.SheduleGuid = schedule.Guid;
                }
                ruleVm.AddTemplate(_wisardAlarmRules.Templates.ToList().AsReadOnly());

                rule.Save();
                ruleVm.RefreshData();
                result.Add(ruleVm);
            }

            return result;
        }
    }
}
