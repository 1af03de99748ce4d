using System;

namespace GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces
{
    /// <summary>
    /// Контекст использования стороатегии для мастера
    /// </summary>
    /// <typeparam name="T">Тип выходных данных</typeparam>
    /// <typeparam name="S">Тип стратегии</typeparam>
    public interface IWizardStepContext<T, P, S>
        where T : IWizardObject
        where P : IWizardPageVmBase
        where S : IWizardStepStrategy<T, P>
    {
        /// <summary>
        /// Receives the object the wizard edits. GetResult returns it after the steps.
        /// </summary>
        void Initialization(T wisardObject);

        /// <summary>
        /// Both step methods return the page for the given index. The strategy may be swapped,
        /// which is reported by OnChangeStrategy.
        /// </summary>
        P Next(int index);
        P Previos(int index);

        T GetResult();

        /// <summary>
        /// Raised when the context switches strategy, so the shown pages must be rebuilt.
        /// </summary>
        event EventHandler<ChangeStrategyEventArgs<T, P>> OnChangeStrategy;
    }
}
