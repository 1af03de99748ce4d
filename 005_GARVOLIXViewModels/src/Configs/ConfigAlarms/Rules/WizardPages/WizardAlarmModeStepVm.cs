/*
 * Concrete mode-selection wizard step that adds nothing to its base class and only forwards the
 * step number and wizard to it.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages
{
    /// <summary>
    /// Вью-Модель шага выбора режива работы правила
    /// </summary>
    public class WizardAlarmModeStepVm : WizardAlarmModeStepBaseVm
    {
        public WizardAlarmModeStepVm(int number, IWizardAlarmRules wisardAlarmRules) : base(number, wisardAlarmRules)
        {
        }
    }
}
