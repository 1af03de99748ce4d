using System;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy.Interfaces;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.WizardStepStrategy
{
    /// <summary>
    /// Контекст мастера триггеров: выбирает набор шагов по типу триггера.
    /// </summary>
    public class WizardTriggerStepContext :
        WizardStepContext<IWizardTriggers, WisardTriggerPageBase, IWizardTriggerStepStrategy>
    {
        /// <summary>
        /// The step set is picked only while the wizard is on its first two pages; past that the
        /// strategy is kept, so pages already built are not replaced. The first call always
        /// builds one; later calls swap only when the type has changed.
        /// </summary>
        protected override void ChangeStrategy(int index)
        {
            if (index > 1)
            {
                return;
            }

            if (_strategy != null && _strategy.GetType() == GetStrategyType(_wisardObject.Type))
            {
                return;
            }

            _strategy = CreateStrategy(_wisardObject.Type);
            RaiseOnChangeStrategy(_strategy);
        }

        private IWizardTriggerStepStrategy CreateStrategy(WizardTriggerType type)
        {
            switch (type)
            {
                case WizardTriggerType.Record:
                    return new WizardStepRecordChannelStrategy(_wisardObject);
                case WizardTriggerType.Alarm:
                    return new WizardStepAlarmWindowStrategy(_wisardObject);
                case WizardTriggerType.OpenWindow:
                    return new WizardStepOpenWindowStrategy(_wisardObject);
                case WizardTriggerType.PlaySound:
                    return new WizardStepPlaySoundStrategy(_wisardObject);
                case WizardTriggerType.PresetTransfer:
                    return new WizardStepPresetTransferStrategy(_wisardObject);
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }

        private static Type GetStrategyType(WizardTriggerType type)
        {
            switch (type)
            {
                case WizardTriggerType.Record:
                    return typeof(WizardStepRecordChannelStrategy);
                case WizardTriggerType.Alarm:
                    return typeof(WizardStepAlarmWindowStrategy);
                case WizardTriggerType.OpenWindow:
                    return typeof(WizardStepOpenWindowStrategy);
                case WizardTriggerType.PlaySound:
                    return typeof(WizardStepPlaySoundStrategy);
                case WizardTriggerType.PresetTransfer:
                    return typeof(WizardStepPresetTransferStrategy);
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }
    }
}
