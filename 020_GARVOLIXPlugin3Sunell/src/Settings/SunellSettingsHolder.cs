using GARVOLIX.PluginCore.Base.Settings.Holders;

namespace GARVOLIX.Plugin3.Sunell.Settings
{
    /// <summary>
    /// All caching comes from the base holder; bound as a singleton so every part reads one cache.
    /// </summary>
    class SunellSettingsHolder : BaseSettingsHolder, ISunellSettingsHolder
    {
    }
}
