/*
 * Gives every trigger wizard source step the same step title, passing the step number and the
 * wizard's trigger set unchanged to WisardTriggerPageBase.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base
{
    /// <summary>
    /// Базовый класс шага выбора источника триггера.
    /// </summary>
    public abstract class WizardSourceStepBase : WisardTriggerPageBase
    {
        protected WizardSourceStepBase(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
        }

        public override string DisplayName
        {
            get { return Resources.WisardTriggerTypeStep_Source; }
        }
    }
}
