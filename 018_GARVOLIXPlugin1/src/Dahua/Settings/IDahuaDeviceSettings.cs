using GARVOLIX.PluginCore.Base.Settings;
namespace GARVOLIX.Plugin1.Dahua.Settings
{
    /// <summary>
    /// Reads and writes the settings of Dahua devices.
    /// </summary>
    internal interface IDahuaDeviceSettings : IBaseDeviceSettings<int>
    {
    }
}
