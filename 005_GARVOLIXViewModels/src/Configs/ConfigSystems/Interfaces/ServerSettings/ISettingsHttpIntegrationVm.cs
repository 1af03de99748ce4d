namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings
{
    /// <summary>
    /// Integration settings of the server over HTTP: port and whether it is enabled.
    /// </summary>
    public interface ISettingsHttpIntegrationVm : ISettingsBaseIntegrationVm
    {
    }
}
