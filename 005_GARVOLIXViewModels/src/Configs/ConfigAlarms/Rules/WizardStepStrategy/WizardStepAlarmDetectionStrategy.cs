/*
 * Page sequence for Detection rules: after the base's type page 1 it adds the detection source
 * page 2, the template page 3 and the mode page 4, all editing the same rule object.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Sources;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardStepStrategy
{
    public class WizardStepAlarmDetectionStrategy : WizardAlarmStepStrategyBase
    {
        #region .ctor

        public WizardStepAlarmDetectionStrategy(IWizardAlarmRules wizardObject) : base(wizardObject)
        {
            _pages.Add(new WizardAlarmSourceDetectionStepVm(2, wizardObject));
            _pages.Add(new WizardAlarmTemplateStepVm(3, wizardObject));
            _pages.Add(new WizardAlarmModeStepVm(4, wizardObject));
        }

        #endregion
    }
}
