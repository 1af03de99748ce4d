/*
 * Narrows the generic wizard step strategy to alarm rules by fixing the wizard object to
 * IWizardAlarmRules and the pages to WizardAlarmRulePageBase. It adds a read-only current alarm
 * event type.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardStepStrategy.Interfaces
{
    /// <summary>
    /// Стратегия выполнения пошагового Wizard для правил тревоги.
    /// </summary>
    public interface IWizardAlarmStepStrategy :
        IWizardStepStrategy<IWizardAlarmRules, WizardAlarmRulePageBase>
    {
        MarshalAlarmEventType CurrentType { get; }
    }
}
