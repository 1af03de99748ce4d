using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.PlaySound;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy
{
    /// <summary>
    /// Стратегия предоставления страниц при триггере "Проиграть звук": the sound, then the
    /// workplaces, users and duration.
    /// </summary>
    public class WizardStepPlaySoundStrategy : WizardTriggerStepStrategyBase
    {
        public WizardStepPlaySoundStrategy(IWizardTriggers wizardTriggers)
            : base(wizardTriggers)
        {
            _pages.Add(new WizardSourcePlaySoundStep(2, wizardTriggers));
            _pages.Add(new WizardParameterPlaySoundStep(3, wizardTriggers));
        }
    }
}
