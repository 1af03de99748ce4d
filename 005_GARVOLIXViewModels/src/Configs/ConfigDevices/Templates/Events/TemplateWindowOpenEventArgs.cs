/*
 * Event data that passes a group template window view model to handlers; the constructor sets it,
 * and handlers can only read it.
 */
using System;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.Events
{
    public class TemplateWindowOpenEventArgs : EventArgs
    {
        public IGroupTemplateWindowVm WindowVm { get; private set; }

        public TemplateWindowOpenEventArgs(IGroupTemplateWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }
}
