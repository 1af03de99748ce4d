/*
 * Declares the server configuration tab. It pairs a server list with four settings view models
 * (server, retranslator, TCP integration and HTTP integration), and offers a save command plus
 * Initialization and ResetCurrent.
 */
using GARVOLIX.ViewModels.ListServers;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces
{
    public interface IConfigServerVm:ITabHeader
    {
        IListServersControlVm ListServersControlVm { get; }
        /// <summary>
        /// These members use fully qualified type names because the ServerSettings namespace is not
        /// imported in this file.
        /// </summary>
        GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings.ISettingsServerVm SettingsServerVm { get; }
        GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings.ISettingsRetranslatorVm SettingsRetranslatorVm { get;  }
        GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings.ISettingsTcpIntegrationVm SettingsTcpIntegrationVm { get;  }
        GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings.ISettingsHttpIntegrationVm SettingsHttpIntegrationVm { get;  }

        DelegateCommand SaveCommand { get; }

        void Initialization();
        void ResetCurrent();
    }
}
