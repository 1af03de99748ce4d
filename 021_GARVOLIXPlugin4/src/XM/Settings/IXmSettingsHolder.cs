using GARVOLIX.PluginCore.Base.Settings.Holders;

namespace GARVOLIX.Plugin4.XM.Settings
{
    /// <summary>
    /// Cache of the structures read from XM devices, keyed by KeySettings.
    /// </summary>
    interface IXmSettingsHolder : IBaseSettingsHolder
    {
    }
}
