/*
 * Builds the preset-transfer trigger wizard's pages by appending a source page numbered 2, then a
 * parameter page numbered 3, to the base's _pages list, both sharing one wizardTriggers.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.PresetTransfer;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy
{
    /// <summary>
    ///  Класс для прохождения по страницам мастера триггера смены ТВ.
    /// </summary>
    public class WizardStepPresetTransferStrategy : WizardTriggerStepStrategyBase
    {
        public WizardStepPresetTransferStrategy(IWizardTriggers wizardTriggers)
            : base(wizardTriggers)
        {
            // This constructor throws ArgumentException unless wizardTriggers.Type is
            // PresetTransfer.
            _pages.Add(new WizardSourcePresetTransferStep(2, wizardTriggers));
            _pages.Add(new WizardParameterPresetTransferStep(3, wizardTriggers));
        }
    }
}
