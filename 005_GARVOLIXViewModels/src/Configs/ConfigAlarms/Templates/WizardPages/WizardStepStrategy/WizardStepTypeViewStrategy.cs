/*
 * Each class here is a wizard page strategy for one trigger type: the constructor adds a source
 * page then a parameter page, numbered 2 and 3, to the base class's _pages list. Both pages share
 * the IWizardTriggers passed to the base.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.AlarmWindows;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.RecordChannels;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy
{
    /// <summary>
    /// Стратегия предоставления страниц при триггере "Видеоокно".
    /// </summary>
    public class WizardStepAlarmWindowStrategy : WizardTriggerStepStrategyBase
    {
        public WizardStepAlarmWindowStrategy(IWizardTriggers wizardTriggers)
            : base(wizardTriggers)
        {
            // The source page is added before the parameter page, so the list order follows step
            // numbers 2 then 3.
            _pages.Add(new WizardSourceAlarmWindowStep(2, wizardTriggers));
            _pages.Add(new WizardParameterAlarmWindowStep(3, wizardTriggers));
        }
    }

    /// <summary>
    /// Стратегия предоставления страниц при триггере "Видеоканал записи".
    /// </summary>
    public class WizardStepRecordChannelStrategy : WizardTriggerStepStrategyBase
    {
        public WizardStepRecordChannelStrategy(IWizardTriggers wizardTriggers)
            : base(wizardTriggers)
        {
            // Same order as the alarm window strategy: the source page goes before the parameter
            // page.
            _pages.Add(new WizardSourceRecordChannelStep(2, wizardTriggers));
            _pages.Add(new WizardParameterRecordChannelStep(3, wizardTriggers));
        }
    }
}
