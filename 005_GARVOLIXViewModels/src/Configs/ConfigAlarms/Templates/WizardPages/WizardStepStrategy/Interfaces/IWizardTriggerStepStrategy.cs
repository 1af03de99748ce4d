using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy.Interfaces
{
    /// <summary>
    /// Стратегия выполнения пошагового Wizard для работы с триггерами шаблона тревоги.
    /// </summary>
    public interface IWizardTriggerStepStrategy :
        IWizardStepStrategy<IWizardTriggers, WisardTriggerPageBase>
    {
        /// <summary>
        /// Trigger type whose wizard steps are being walked now. It picks which trigger pages are
        /// shown.
        /// </summary>
        WizardTriggerType CurrentType { get; }
    }
}
