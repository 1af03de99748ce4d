/*
 * Trigger-type wizard page that adds nothing to its base and forwards its step number and trigger
 * context unchanged.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages
{
	public class WizardTriggerTypeStep : WisardTriggerTypeStepBase
    {
		public WizardTriggerTypeStep(int number, IWizardTriggers wisardTriggers)
			: base(number, wisardTriggers)
        {
        }
    }
}
