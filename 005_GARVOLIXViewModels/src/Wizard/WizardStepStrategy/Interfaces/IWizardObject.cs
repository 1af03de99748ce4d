namespace GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces
{
    /// <summary>
    /// Объект, который редактирует мастер (результат его шагов).
    /// </summary>
    public interface IWizardObject
    {
    }
}
