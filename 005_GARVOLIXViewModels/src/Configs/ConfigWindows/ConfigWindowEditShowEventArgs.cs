/*
 * Event arguments that carry an IConfigWindowEditWindowVm to the handler, exposed read-only
 * through WindowVm.
 */
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public class ConfigWindowEditShowEventArgs : EventArgs
    {
        private readonly IConfigWindowEditWindowVm _windowVm;

        public IConfigWindowEditWindowVm WindowVm
        {
            get { return _windowVm; }
        }

        public ConfigWindowEditShowEventArgs(IConfigWindowEditWindowVm windowVm)
        {
            _windowVm = windowVm;
        }
    }
}
