/*
 * Dahua settings store, with all behaviour inherited from BaseSettingsHolder, registered as a
 * singleton.
 */
using GARVOLIX.PluginCore.Base.Settings.Holders;

namespace GARVOLIX.Plugin1.Dahua.Settings
{
    internal class DahuaSettingsHolder : BaseSettingsHolder, IDahuaSettingsHolder
    {
    }
}
