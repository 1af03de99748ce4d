using System;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;

namespace GARVOLIX.ViewModels.Wizard.WizardStepStrategy
{
    /// <summary>
    /// Сообщает о смене стратегии мастера: страницы новой стратегии заменяют показанные.
    /// </summary>
    public class ChangeStrategyEventArgs<T, P> : EventArgs
        where T : IWizardObject
        where P : IWizardPageVmBase
    {
        public ChangeStrategyEventArgs(IWizardStepStrategy<T, P> strategy)
        {
            Strategy = strategy;
        }

        public IWizardStepStrategy<T, P> Strategy { get; private set; }
    }
}
