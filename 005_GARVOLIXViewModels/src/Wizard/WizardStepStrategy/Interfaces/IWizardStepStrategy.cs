using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces
{
    /// <summary>
    /// Интерфейс стратегии для мастера
    /// </summary>
    /// <typeparam name="T">Тип выходных данных</typeparam>
    public interface IWizardStepStrategy<T, P>
        where T : IWizardObject 
        where P : IWizardPageVmBase
    {
        /// <summary>
        /// Pages this strategy walks through.
        /// </summary>
        List<P> Pages { get; }

        P Next(int index);
        P Previos(int index);

        T GetResult();

        /// <summary>
        /// Applies the pages' changes to the result object.
        /// </summary>
        void ApplyChanges();
    }
}
