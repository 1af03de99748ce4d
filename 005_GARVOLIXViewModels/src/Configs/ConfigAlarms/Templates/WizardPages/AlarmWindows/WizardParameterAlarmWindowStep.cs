/*
 * Parameter step of the alarm-window wizard; it adds nothing to the shared window step base and
 * passes its step number and triggers through.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.AlarmWindows
{
    public class WizardParameterAlarmWindowStep : WizardParameterWindowStepBase
    {
        public WizardParameterAlarmWindowStep(int number, IWizardTriggers wisardTriggers) : base(number, wisardTriggers)
        {
            
        }
    }
}
