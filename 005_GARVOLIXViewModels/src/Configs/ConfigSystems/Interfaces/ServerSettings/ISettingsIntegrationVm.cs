/*
 * Declares integration server settings: the shared base contract over clConfigIntegration, plus
 * IsEnabled.
 */
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings
{
    public interface ISettingsIntegrationVm : ISettingsServerBaseVm<clConfigIntegration>
    {
        bool IsEnabled { get; set; }
    }
}
