/*
 * Carries the setting that SettingsSet.UpdateSetting has just saved to the handlers of its
 * SettingUpdated event.
 */
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings
{
    public class SettingsUpdatedEventArgs : System.EventArgs
    {
        public SettingsUpdatedEventArgs(CustomSettingBase updatedSetting)
        {
            UpdatedSetting = updatedSetting;
        }

        public CustomSettingBase UpdatedSetting { get; private set; }
    }
}
