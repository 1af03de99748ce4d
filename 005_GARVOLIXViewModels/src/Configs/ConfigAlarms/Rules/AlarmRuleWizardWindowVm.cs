/*
 * Window-level view model that holds the alarm rule wizard view model. The constructor rejects
 * null with ArgumentNullException, and the reference cannot be replaced from outside afterwards.
 */
using System;
using DevExpress.Xpf.Mvvm;

using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;

using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;   

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules
{
    public class AlarmRuleWizardWindowVm : ViewModelBase, IAlarmRuleWizardWindowVm
    {
        public AlarmRuleWizardWindowVm(IAlarmRuleWizardVm alarmRuleWizardVm)
        {
            if (alarmRuleWizardVm == null)
            {
                throw new ArgumentNullException("alarmRuleWizardVm");
            }

            this.AlarmRuleWizardVm = alarmRuleWizardVm;
        }

        #region IAlarmRuleWizardWindowVm Members

        public IAlarmRuleWizardVm AlarmRuleWizardVm { get; private set; }

        #endregion
    }
}
