/*
 * Event data carrying an IAlarmTemplateTriggerWizardWindowVm to event handlers; WindowVm is set
 * only through the constructor and cannot be replaced from outside.
 */
using System;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    public class AlarmTemplateTriggerEventArgs : EventArgs
    {
        #region Properties

        public IAlarmTemplateTriggerWizardWindowVm WindowVm { get; private set; }

        #endregion

        #region .ctor

        public AlarmTemplateTriggerEventArgs(IAlarmTemplateTriggerWizardWindowVm windowVm)
        {
            WindowVm = windowVm;
        }

        #endregion
    }
}
