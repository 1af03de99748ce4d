/*
 * Server settings: a name and an IP address added to the shared settings.
 */
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings
{
    public interface ISettingsServerVm : ISettingsServerBaseVm<clConfigServer>
    {
        string Name { get; set; }

        string IP { get; set; }        
    }
}
