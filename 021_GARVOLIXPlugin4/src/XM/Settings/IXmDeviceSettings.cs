using GARVOLIX.PluginCore.Base.Settings;

namespace GARVOLIX.Plugin4.XM.Settings
{
    /// <summary>
    /// Reads and writes the settings of XM devices.
    /// </summary>
    interface IXmDeviceSettings : IBaseDeviceSettings<int>
    {
    }
}
