/*
 * Declares the window for adding a server by hand. It wraps server settings and applies them
 * asynchronously, and it uses caller-set delegates to show a message and to close itself.
 */
using System;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces
{
    public interface IManualAddServerToSystemWindowVm
    {
        ISettingsServerVm SettingsServerVm { get; set; }


        AsyncProgressCommand ApplyCommand { get; }
        Action<string> MessageBoxShow { get; set; }
        Action CloseAction { get; set; }

        void Initialization();
        clConfigServer GetResult();
    }
}
