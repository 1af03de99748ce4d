namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces
{
    /// <summary>
    /// Интерфейс VM окна правил тревог.
    /// </summary>
    public interface IAlarmRuleWizardWindowVm
    {
        /// <summary>
        /// VM окна правил тревог.
        /// </summary>
        IAlarmRuleWizardVm AlarmRuleWizardVm { get; }
    }
}
