using System;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;

namespace GARVOLIX.ViewModels.Wizard.WizardStepStrategy
{
    /// <summary>
    /// Контекст мастера: держит текущую стратегию шагов и даёт наследнику сменить её перед каждым шагом.
    /// </summary>
    public abstract class WizardStepContext<T, P, S> : IWizardStepContext<T, P, S>
        where T : IWizardObject
        where P : IWizardPageVmBase
        where S : IWizardStepStrategy<T, P>
    {
        protected S _strategy;
        protected T _wisardObject;

        public event EventHandler<ChangeStrategyEventArgs<T, P>> OnChangeStrategy;

        /// <summary>
        /// Takes the edited object and builds the first strategy (index 0), whose pages are reported
        /// by OnChangeStrategy.
        /// </summary>
        public void Initialization(T wisardObject)
        {
            _wisardObject = wisardObject;
            _strategy = default(S);
            ChangeStrategy(0);
        }

        public P Next(int index)
        {
            ChangeStrategy(index);
            return _strategy.Next(index);
        }

        public P Previos(int index)
        {
            ChangeStrategy(index);
            return _strategy.Previos(index);
        }

        public T GetResult()
        {
            return _strategy.GetResult();
        }

        /// <summary>
        /// Chooses the strategy for the page index about to be shown; raises OnChangeStrategy
        /// (RaiseOnChangeStrategy) when it swaps.
        /// </summary>
        protected abstract void ChangeStrategy(int index);

        protected void RaiseOnChangeStrategy(S strategy)
        {
            var handler = OnChangeStrategy;
            if (handler != null)
            {
                handler(this, new ChangeStrategyEventArgs<T, P>(strategy));
            }
        }
    }
}
