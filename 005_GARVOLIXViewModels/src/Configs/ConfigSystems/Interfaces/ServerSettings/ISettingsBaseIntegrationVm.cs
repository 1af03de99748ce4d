/*
 * Integration settings: the shared server settings applied to an integration configuration, plus
 * an enabled flag.
 */
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings
{
    public interface ISettingsBaseIntegrationVm : ISettingsServerBaseVm<clConfigIntegration>
    {
        bool IsEnabled { get; set; }
    }
}
