using GARVOLIX.ViewModels.Wizard;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base
{
    /// <summary>
    /// Базовый класс страниц Wizard правил тревоги: каждая страница читает и пополняет общий
    /// объект мастера.
    /// </summary>
    public abstract class WizardAlarmRulePageBase : WizardPageVmBase
    {
        protected readonly IWizardAlarmRules _wisardAlarmRules;

        protected WizardAlarmRulePageBase(int number, IWizardAlarmRules wisardAlarmRules)
            : base(number)
        {
            _wisardAlarmRules = wisardAlarmRules;
        }

        /// <summary>
        /// True while an existing rule is edited rather than new rules added.
        /// </summary>
        public bool IsEditor
        {
            get { return _wisardAlarmRules != null && _wisardAlarmRules.IsEditor; }
        }
    }
}
