/*
 * Event data that carries the alarm-rule wizard window view model given at construction, read-only
 * afterwards, to whoever handles showing that window.
 */
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules
{
    public class AlarmRuleWizardWindowShowEventArgs : EventArgs
    {
        private readonly IAlarmRuleWizardWindowVm _windowVm;

        public IAlarmRuleWizardWindowVm WindowVm
        {
            get { return _windowVm; }
        }

        public AlarmRuleWizardWindowShowEventArgs(IAlarmRuleWizardWindowVm windowVm)
        {
            _windowVm = windowVm;
        }
    }
}
