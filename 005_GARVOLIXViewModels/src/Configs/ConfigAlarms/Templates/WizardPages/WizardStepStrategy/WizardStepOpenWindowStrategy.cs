/*
 * Builds the open-window trigger's wizard pages from a source step and a parameter step, kept in
 * the base strategy's list.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.OpenWindows;
namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy
{
	public class WizardStepOpenWindowStrategy : WizardTriggerStepStrategyBase
    {
		public WizardStepOpenWindowStrategy(IWizardTriggers wizardTriggers)
			: base(wizardTriggers)
        {
			// Pages are added in order, numbered 2 then 3, and share one trigger context.
			_pages.Add(new WizardSourceOpenWindowStep(2, wizardTriggers));
			_pages.Add(new WizardParameterOpenWindowStep(3, wizardTriggers));
        }
    }
}
