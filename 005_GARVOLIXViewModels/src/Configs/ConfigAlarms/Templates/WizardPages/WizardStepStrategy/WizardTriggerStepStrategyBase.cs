using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy.Interfaces;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy
{
    /// <summary>
    /// Common base for the trigger step sets: page 1 is always the trigger type page, and
    /// subclasses append the source page (2) and the parameter page (3).
    /// </summary>
    public abstract class WizardTriggerStepStrategyBase :
        WizardStepStrategyBase<IWizardTriggers, WisardTriggerPageBase>,
        IWizardTriggerStepStrategy
    {
        private readonly IWizardTriggers _wizardTriggers;

        protected WizardTriggerStepStrategyBase(IWizardTriggers wizardTriggers)
            : base(wizardTriggers)
        {
            _wizardTriggers = wizardTriggers;
            _pages.Add(new WizardTriggerTypeStep(1, wizardTriggers));
        }

        public WizardTriggerType CurrentType
        {
            get { return _wizardTriggers.Type; }
        }
    }
}
