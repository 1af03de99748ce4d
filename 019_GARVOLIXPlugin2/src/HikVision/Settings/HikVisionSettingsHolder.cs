/*
 * Settings holder for this vendor; all of its behaviour comes from BaseSettingsHolder.
 */
using GARVOLIX.PluginCore.Base.Settings.Holders;

namespace GARVOLIX.Plugin2.HikVision.Settings
{
    class HikVisionSettingsHolder : BaseSettingsHolder, IHikVisionSettingsHolder
    {
       
    }
}
