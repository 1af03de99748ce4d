/*
 * Parameter page of the open-window wizard: it adds no behaviour and forwards its step number and
 * trigger context to the shared window-step base.
 */
using DevExpress.Xpf.Mvvm;
using System.Windows;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.OpenWindows
{
	public class WizardParameterOpenWindowStep:WizardParameterWindowStepBase
    {
		public WizardParameterOpenWindowStep(int number, IWizardTriggers wisardTriggers)
			: base(number, wisardTriggers)
        {
        }
    }
    
}
