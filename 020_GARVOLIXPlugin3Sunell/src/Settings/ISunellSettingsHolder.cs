using GARVOLIX.PluginCore.Base.Settings.Holders;
namespace GARVOLIX.Plugin3.Sunell.Settings
{
    /// <summary>
    /// Cache of the structures read from Sunell devices, keyed by KeySettings.
    /// </summary>
    interface ISunellSettingsHolder : IBaseSettingsHolder
    {
    }
}
