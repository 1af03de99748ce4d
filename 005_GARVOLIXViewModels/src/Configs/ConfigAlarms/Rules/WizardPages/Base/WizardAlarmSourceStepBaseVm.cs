namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base
{
    /// <summary>
    /// Базовый класс шага выбора источника тревоги; наследник решает, из чего выбирается источник.
    /// </summary>
    public abstract class WizardAlarmSourceStepBaseVm : WizardAlarmRulePageBase
    {
        protected WizardAlarmSourceStepBaseVm(int number, IWizardAlarmRules wisardAlarmRules)
            : base(number, wisardAlarmRules)
        {
        }

        public override string DisplayName
        {
            get { return Resources.WisardAlarmSourceStepBaseVm_DisplayName; }
        }
    }
}
