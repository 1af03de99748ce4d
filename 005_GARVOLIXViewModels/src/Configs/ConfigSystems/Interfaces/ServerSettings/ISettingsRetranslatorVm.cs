/*
 * Retranslator settings: the lowest and highest UDP multicast addresses, added to the shared
 * settings.
 */
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings
{
    public interface ISettingsRetranslatorVm : ISettingsServerBaseVm<clConfigRetranslator>
    {
        string LowestUdpMulticastAddress { get; set; }
        string HighestUdpMulticastAddress { get; set; }
    }
}
