/*
 * Event data for AlarmTemplatesVm.OnAlarmTemplateShow, carrying the template window view model a
 * handler is to show; WindowVm is set only by the constructor.
 */
using System;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates
{
    public class AlarmTemplateEventArgs : EventArgs
    {
        #region Properties

        public IAlarmTemplateWindowVm WindowVm { get; private set; }

        #endregion

        #region .ctor
        
        public AlarmTemplateEventArgs(IAlarmTemplateWindowVm windowVm)
        {
            WindowVm = windowVm;
        }

        #endregion
    }
}
