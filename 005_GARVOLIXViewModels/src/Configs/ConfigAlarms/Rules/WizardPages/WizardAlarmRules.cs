using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages
{
    /// <summary>
    /// Объект Wizard правил тревоги: то, что страницы выбрали (тип события, источники, шаблоны,
    /// режим), и получившиеся правила. It starts from the rule being edited (or the new rule), which
    /// is also the first result.
    /// </summary>
    public class WizardAlarmRules : IWizardAlarmRules
    {
        private readonly List<clAlarmSourceBase> _sources = new List<clAlarmSourceBase>();
        private readonly ObservableCollection<ITemplateVm> _templates = new ObservableCollection<ITemplateVm>();
        private List<IAlarmRuleVm> _result = new List<IAlarmRuleVm>();
        private readonly List<IAlarmRuleVm> _removedResult = new List<IAlarmRuleVm>();

        public WizardAlarmRules(IAlarmRuleVm alarmRuleVm)
        {
            if (alarmRuleVm == null)
            {
                throw new ArgumentNullException("alarmRuleVm");
            }

            var rule = alarmRuleVm.GetAlarmRule();

            Type = rule.Type;
            Name = rule.Name;
            AlarmRuleModeVm = alarmRuleVm.AlarmRuleModeVm;

            if (rule.Source != null)
            {
                _sources.Add(rule.Source);
            }

            foreach (var template in rule.Templates)
            {
                _templates.Add(new TemplateVm(template));
            }

            _result.Add(alarmRuleVm);
        }

        public MarshalAlarmEventType Type { get; private set; }

        public ReadOnlyCollection<clAlarmSourceBase> Sources
        {
            get { return _sources.AsReadOnly(); }
        }

        public ObservableCollection<ITemplateVm> Templates
        {
            get { return _templates; }
        }

        public IAlarmRuleModeVm AlarmRuleModeVm { get; private set; }

        public string Name { get; set; }

        public bool IsEditor { get; set; }

        /// <summary>
        /// Sources chosen for another event type do not fit the new one, so a change of type drops
        /// them.
        /// </summary>
        public void AddEventType(MarshalAlarmEventType type)
        {
            if (Type != type)
            {
                _sources.Clear();
            }

            Type = type;
        }

        /// <summary>
        /// The given sources replace the chosen ones.
        /// </summary>
        public void AddSource(List<clAlarmSourceBase> sources)
        {
            _sources.Clear();
            _sources.AddRange(sources);
        }

        /// <summary>
        /// The given templates replace the chosen ones.
        /// </summary>
        public void AddTemplates(List<ITemplateVm> templates)
        {
            _templates.Clear();
            foreach (var template in templates)
            {
                _templates.Add(template);
            }
        }

        public void AddMode(MarshalAlarmRuleMode mode, clSchedule schedule = null)
        {
            AlarmRuleModeVm.Mode = mode;
            AlarmRuleModeVm.SelectedSchedule = schedule;
        }

        /// <summary>
        /// The given rules become the result. A rule of the former result that is not among them
        /// is marked deleted and counted as removed.
        /// </summary>
        public void AddResult(List<IAlarmRuleVm> alarmRules)
        {
            foreach (var oldRule in _result.Where(r => !alarmRules.Contains(r)))
            {
                oldRule.GetAlarmRule().SetDeleted();
                _removedResult.Add(oldRule);
            }

            _result = alarmRules.ToList();
        }

        public ReadOnlyCollection<IAlarmRuleVm> GetResult()
        {
            return _result.AsReadOnly();
        }

        public ReadOnlyCollection<IAlarmRuleVm> GetRemovedResult()
        {
            return _removedResult.AsReadOnly();
        }

        public List<T> GetAlarmSources<T>() where T : clAlarmSourceBase
        {
            return _sources.OfType<T>().ToList();
        }
    }
}
