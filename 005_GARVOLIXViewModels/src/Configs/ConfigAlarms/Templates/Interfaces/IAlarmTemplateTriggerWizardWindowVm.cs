namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces
{
    /// <summary>
    /// Интерфейс VM окна работы с триггером шаблона тревоги.
    /// </summary>
    public interface IAlarmTemplateTriggerWizardWindowVm
    {
        /// <summary>
        /// VM окна работы с триггером.
        /// </summary>
        IAlarmTemplateTriggerWizardVm AlarmTemplateTriggerWizardVm { get; }
    }
}
