/*
 * Adds nothing of its own; BaseSettingsHolder provides all behavior.
 */
using GARVOLIX.PluginCore.Base.Settings.Holders;

namespace GARVOLIX.Plugin4.XM.Settings
{
    internal class XmSettingsHolder:BaseSettingsHolder,IXmSettingsHolder
    {
    }
}
