using GARVOLIX.PluginCore.Base.Settings;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.Settings
{
    /// <summary>
    /// Reads and writes the settings of HikVision devices.
    /// </summary>
    interface IHikVisionDeviceSettings : IBaseDeviceSettings<HikSessionId>
    {
    }
}
