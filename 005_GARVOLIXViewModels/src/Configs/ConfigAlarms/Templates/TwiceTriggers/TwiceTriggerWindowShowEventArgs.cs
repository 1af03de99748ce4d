/*
 * Event data that carries the trigger comparison window view model to a handler that shows the
 * window.
 */
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.TwiceTriggers
{
    public class TwiceTriggerWindowShowEventArgs : EventArgs
    {
        public TwiceTriggerWindowVm WindowVm { get; private set; }
        public TwiceTriggerWindowShowEventArgs(TwiceTriggerWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }
}
