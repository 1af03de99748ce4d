using GARVOLIX.PluginCore.Base.Settings;
namespace GARVOLIX.Plugin3.Sunell.Settings
{
    /// <summary>
    /// Reads and writes the settings of Sunell devices.
    /// </summary>
    interface ISunellDeviceSettings : IBaseDeviceSettings<int>
    {
    }
}
