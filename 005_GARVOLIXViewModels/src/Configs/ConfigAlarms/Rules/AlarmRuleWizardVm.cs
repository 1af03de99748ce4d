/*
 * Runs the add-or-edit wizard for an alarm rule. Add creates a blank rule and Edit loads an
 * existing one by guid; both wrap it in AlarmRuleVm and hand it to a fresh WizardAlarmRules, which
 * the step context initializes before the first page is selected. Page navigation comes from
 * WizardVmBase. This class adds the title, the rule name with its validation and the last-page
 * name check, and GetResult exposes the wizard's rules afterwards.
 */
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardStepStrategy.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardStepStrategy;
using GARVOLIX.ViewModels.Wizard;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using GARVOLIX.MarshalObjects.Validator.Alarm;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules
{
    public class AlarmRuleWizardVm : WizardVmBase<IWizardAlarmRules, WizardAlarmRulePageBase, IWizardAlarmStepStrategy>,
                                     IAlarmRuleWizardVm, IDataErrorInfo
    {
        /// <summary>
        /// Replaced on each Add or Edit and null until the first call, so Name reads as empty
        /// before then.
        /// </summary>
        private WizardAlarmRules _wizard;
        private string _title;
        /// <summary>
        /// Copied into the next WizardAlarmRules, which is why Add and Edit set it before building
        /// the wizard.
        /// </summary>
        private Boolean _isEditor = false;
        private AlarmRuleValidator alarmRuleValidator = new AlarmRuleValidator();

        #region IAlarmRuleWizardVm Members

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string Name
        {
            get
            {
                return _wizard != null ? _wizard.Name : string.Empty;
            }
            set
            {
                if (_wizard != null)
                {
                    _wizard.Name = value;
                }

                RaisePropertyChanged("Name");
            }
        }

        public void Add()
        {
            Title = Resources.AlarmRuleWizardVm_TitleAdd;

            // A new rule gets fresh guids for itself and its detection source, is marked as
            // created, and starts disabled.
            var alarmRule = new GARVOLIX.Client.Alarm.clAlarmRule
            {
                IsCreated = true,
                Guid = Guid.NewGuid(),
                Source = new GARVOLIX.Client.Alarm.Rules.Sources.clAlarmSourceDetection
                {
                    IsCreated = true,
                    Guid = Guid.NewGuid()
                },
                Type = GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmEventType.Detection,
                Mode = GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmRuleMode.Disable
            };

            _isEditor = false;

            CreateOrUpdateInternal(new AlarmRuleVm(alarmRule));
        }

        public void Edit(Guid guid)
        {
            // Only the guid is set here; LoadProperties fills the rest before the name is read for
            // the title.
            var alarmRule = new GARVOLIX.Client.Alarm.clAlarmRule
            {
                Guid = guid
            };
            alarmRule.LoadProperties();
            alarmRule.SetEdited();

            Title = string.Format(Resources.AlarmRuleWizardVm_TitleEdit, alarmRule.Name);
            Name = alarmRule.Name;

            _isEditor = true;

            CreateOrUpdateInternal(new AlarmRuleVm(alarmRule));
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<IAlarmRuleVm> GetResult()
        {
            return _wizard == null ? new List<IAlarmRuleVm>().AsReadOnly() : _wizard.GetResult();
        }

        #endregion

        
        public AlarmRuleWizardVm()
            : base(new WizardAlarmStepContext())
        {

        }

        protected override bool CanNextCommandInternal()
        {
            // On the last page the name must also contain a non-whitespace character, e.g. "  "
            // blocks moving on while "Door" allows it.
            return base.CanNextCommandInternal() && (!IsOnLastPage || !string.IsNullOrEmpty(Name) && !string.IsNullOrWhiteSpace(Name));
        }

        /// <summary>
        /// Pages is refilled through the context's strategy-change event, so the first page is
        /// picked after Initialization. If no pages are present, CurrentPage becomes null.
        /// </summary>
        private void CreateOrUpdateInternal(IAlarmRuleVm alarmVm)
        {
            if (alarmVm == null)
            {
                throw new ArgumentNullException("alarmVm");
            }

            _wizard = new WizardAlarmRules(alarmVm)
            {
                IsEditor = this._isEditor
            };

            _context.Initialization(_wizard);
            CurrentPage = Pages.FirstOrDefault();
        }
        public string Error
        {
            get { return "error"; }
        }

        /// <summary>
        /// Every column gets the same answer, the validator's result for Name, so any bound
        /// property shows the name error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                return  alarmRuleValidator.ValidateName(Name);
            }
        }
    }
}
