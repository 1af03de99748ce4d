/*
 * Page sequence for Input rules: after the base's type page 1 it adds the input source page 2, the
 * template page 3 and the mode page 4, all editing the same rule object.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Sources;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardStepStrategy
{
    public class WizardStepAlarmInputStrategy : WizardAlarmStepStrategyBase
    {
        #region .ctor

        public WizardStepAlarmInputStrategy(IWizardAlarmRules wizardObject) : base(wizardObject)
        {
            _pages.Add(new WizardAlarmSourceInputStepVm(2, wizardObject));
            _pages.Add(new WizardAlarmTemplateStepVm(3, wizardObject));
            _pages.Add(new WizardAlarmModeStepVm(4, wizardObject));
        }

        #endregion
    }
}
