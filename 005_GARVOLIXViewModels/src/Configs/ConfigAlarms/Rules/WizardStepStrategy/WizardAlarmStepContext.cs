/*
 * Picks the alarm rule wizard's page sequence from the rule's event type. Each strategy derives
 * from WizardAlarmStepStrategyBase, which adds the type page numbered 1 first; the Detection,
 * External or Input subclass then adds its source page and the shared template and mode pages.
 * ChangeStrategy acts only for an index of 1 or less, and builds and announces a new strategy
 * through RaiseOnChangeStrategy only when none exists yet or the rule's type no longer matches the
 * current strategy's class.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardStepStrategy.Interfaces;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardStepStrategy
{
    public class WizardAlarmStepContext :
        WizardStepContext<IWizardAlarmRules, WizardAlarmRulePageBase, IWizardAlarmStepStrategy>,
        IWizardAlarmStepContext
    {
        #region Methods

        protected override void ChangeStrategy(int index)
        {
            // Indexes above 1 leave the current strategy and its pages as they are.
            if (index>1)
                return;

            if(_strategy==null)
            {
                // With no strategy yet, the type check is switched off because _strategy.GetType()
                // would fail on null; without a wizard object a Detection strategy is built,
                // matching CurrentType's default.
                if(_wisardObject!=null)
                    ChangeStrategy(_wisardObject.Type, false);
                else
                {
                    _strategy = new WizardStepAlarmDetectionStrategy(_wisardObject);
                    RaiseOnChangeStrategy(_strategy);
                }
                return;
            }

            // Rebuilds only on a type change: a Detection strategy whose rule now reports Input is
            // replaced by a WizardStepAlarmInputStrategy, while an unchanged type keeps the same
            // instance and its pages.
            ChangeStrategy(_strategy.CurrentType);
        }

        private void ChangeStrategy(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmEventType type, bool isCheckTypeStrategy = true)
        {
            switch (type)
            {
                case GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmEventType.Detection:
                    if (!isCheckTypeStrategy || _strategy.GetType() != typeof(WizardStepAlarmDetectionStrategy))
                    {
                        _strategy = new WizardStepAlarmDetectionStrategy(_wisardObject);
                        RaiseOnChangeStrategy(_strategy);
                    }
                    break;
                case GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmEventType.External:
                    if (!isCheckTypeStrategy || _strategy.GetType()!=typeof(WizardStepAlarmExternalStrategy))
                    {
                        _strategy = new WizardStepAlarmExternalStrategy(_wisardObject);
                        RaiseOnChangeStrategy(_strategy);
                    }
                    break;
                case GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmEventType.Input:
                    if (!isCheckTypeStrategy || _strategy.GetType() != typeof(WizardStepAlarmInputStrategy))
                    {
                        _strategy = new WizardStepAlarmInputStrategy(_wisardObject);
                        RaiseOnChangeStrategy(_strategy);
                    }
                    break;
                default:
                    // Event types other than Detection, External and Input throw
                    // NotImplementedException.
                    throw new System.NotImplementedException();
            }
        }

        #endregion
    }

    public abstract class WizardAlarmStepStrategyBase :
        WizardStepStrategyBase<IWizardAlarmRules, WizardAlarmRulePageBase>,
        IWizardAlarmStepStrategy
    {
        #region Fields

        private readonly IWizardAlarmRules _wizardObject;

        #endregion

        #region Properties

        public GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmEventType CurrentType
        {
            get
            {
                // A null rule reports Detection, so a strategy built without a rule still gives
                // ChangeStrategy a type.
                return _wizardObject == null
                    ? GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums.MarshalAlarmEventType.Detection
                    : _wizardObject.Type;
            }
        }

        #endregion

        #region .ctor

        protected WizardAlarmStepStrategyBase(IWizardAlarmRules wizardObject) : base(wizardObject)
        {
            _wizardObject = wizardObject;
            // Added before any derived constructor body runs, so the type page precedes every
            // subclass's pages.
            _pages.Add(new WizardAlarmTypeStepVm(1, wizardObject));
        }

        #endregion
    }
}
