using System.Collections.Generic;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;

namespace GARVOLIX.ViewModels.Wizard.WizardStepStrategy
{
    /// <summary>
    /// Базовая стратегия мастера: набор страниц, которые наследник добавляет в _pages в порядке
    /// показа, и объект, который они редактируют.
    /// </summary>
    /// <typeparam name="T">Тип выходных данных</typeparam>
    /// <typeparam name="P">Тип страницы</typeparam>
    public abstract class WizardStepStrategyBase<T, P> : IWizardStepStrategy<T, P>
        where T : IWizardObject
        where P : IWizardPageVmBase
    {
        protected readonly List<P> _pages = new List<P>();

        private readonly T _wizardResult;

        protected WizardStepStrategyBase(T wizardObject)
        {
            _wizardResult = wizardObject;
        }

        public List<P> Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Both step methods take the zero-based position of the page to show.
        /// </summary>
        public P Next(int index)
        {
            return _pages[index];
        }

        public P Previos(int index)
        {
            return _pages[index];
        }

        public T GetResult()
        {
            return _wizardResult;
        }

        /// <summary>
        /// Applies every page in the order shown.
        /// </summary>
        public void ApplyChanges()
        {
            foreach (var page in _pages)
            {
                page.ApplyChanges();
            }
        }
    }
}
