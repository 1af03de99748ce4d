using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    /// <summary>
    /// The viewmodel of the alarm template trigger wizard.
    /// </summary>
    public class AlarmTemplateTriggerWizardWindowVm : IAlarmTemplateTriggerWizardWindowVm
    {
        //fields & constructors
        #region fields & constructors

        /// <summary>
        /// Holds the AlarmTemplateTriggerWizardViewModel.
        /// </summary>
        private IAlarmTemplateTriggerWizardVm _AlarmTemplateTriggerWizardVm;
        /// <summary>
        /// Ninject supplies the wizard view model. The instance passed in is stored unchanged, and
        /// no null check is made, so a null argument leaves the property null for the window's
        /// bindings.
        /// </summary>
        public AlarmTemplateTriggerWizardWindowVm(IAlarmTemplateTriggerWizardVm triggerWizardVm) 
        {
            AlarmTemplateTriggerWizardVm = triggerWizardVm;
        }

        #endregion fields & constructors

        //Properties
        #region Properties

        #region AlarmTemplateTriggerWizardVm

        /// <summary>
        /// Gets and sets the ViewModel of the trigger wizard.
        /// </summary>
        public IAlarmTemplateTriggerWizardVm AlarmTemplateTriggerWizardVm
        {
            get { return _AlarmTemplateTriggerWizardVm; }
            // The setter is private, so the wizard view model is assigned only in the constructor.
            // The window keeps the same instance for its whole lifetime, and no change
            // notification is raised.
            private set { _AlarmTemplateTriggerWizardVm = value; }
        }

        #endregion AlarmTemplateTriggerWizardVm

        #endregion Properties
    }
}
