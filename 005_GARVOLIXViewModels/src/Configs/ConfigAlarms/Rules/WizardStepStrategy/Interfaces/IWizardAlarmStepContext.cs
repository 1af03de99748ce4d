using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardStepStrategy.Interfaces
{
    /// <summary>
    /// Контекст пошагового Wizard для правил тревоги: выбирает набор шагов по типу события.
    /// </summary>
    public interface IWizardAlarmStepContext :
        IWizardStepContext<IWizardAlarmRules, WizardAlarmRulePageBase, IWizardAlarmStepStrategy>
    {
    }
}
