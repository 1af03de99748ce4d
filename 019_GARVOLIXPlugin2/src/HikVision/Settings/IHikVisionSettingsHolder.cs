using GARVOLIX.PluginCore.Base.Settings.Holders;
namespace GARVOLIX.Plugin2.HikVision.Settings
{
    /// <summary>
    /// Cache of the structures read from HikVision devices, keyed by KeySettings.
    /// </summary>
    interface IHikVisionSettingsHolder : IBaseSettingsHolder
    {
    }
}
