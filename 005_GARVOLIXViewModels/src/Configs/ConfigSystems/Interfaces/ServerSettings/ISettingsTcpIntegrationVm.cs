namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings
{
    /// <summary>
    /// Integration settings of the server over TCP: port and whether it is enabled.
    /// </summary>
    public interface ISettingsTcpIntegrationVm : ISettingsBaseIntegrationVm
    {
    }
}
