using GARVOLIX.PluginCore.Base.Settings.Holders;
namespace GARVOLIX.Plugin1.Dahua.Settings
{
    /// <summary>
    /// Cache of Dahua settings structures by device, channel and stream type.
    /// </summary>
    internal interface IDahuaSettingsHolder : IBaseSettingsHolder
    {
    }
}
