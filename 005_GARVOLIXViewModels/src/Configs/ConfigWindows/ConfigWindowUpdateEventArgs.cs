using System;
using GARVOLIX.Client.ConfigWindows;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    /// <summary>
    /// Carries the window configuration the layout editor has just saved.
    /// </summary>
    public class ConfigWindowUpdateEventArgs : EventArgs
    {
        private readonly clConfigWindow _configWindow;

        public clConfigWindow ConfigWindow
        {
            get { return _configWindow; }
        }

        public ConfigWindowUpdateEventArgs(clConfigWindow configWindow)
        {
            _configWindow = configWindow;
        }
    }
}
