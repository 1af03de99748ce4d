namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base
{
    /// <summary>
    /// Базовый класс шага параметров триггера. Parameters belong to the triggers the source step
    /// made, so the step cannot be passed while there is none.
    /// </summary>
    public abstract class WizardParameterStepBase : WisardTriggerPageBase
    {
        protected WizardParameterStepBase(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
        }

        public override string DisplayName
        {
            get { return Resources.WisardTriggerTypeStep_Parametrs; }
        }

        /// <summary>
        /// The text shown when no source (and so no trigger) was chosen.
        /// </summary>
        public string SourceError
        {
            get { return _wisardTriggers.Triggers.Count == 0 ? Resources.WizardParameterStepBase_SourceIsNull : string.Empty; }
        }

        public override bool CanNextPage()
        {
            return _wisardTriggers.Triggers.Count > 0;
        }
    }
}
