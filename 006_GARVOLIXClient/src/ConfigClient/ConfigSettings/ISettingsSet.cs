using System;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings
{
    /// <summary>
    /// The system's custom settings as the client sees them: each read by its kind, each update
    /// saved on the server and announced to whoever follows the settings.
    /// </summary>
    public interface ISettingsSet
    {
        event EventHandler<SettingsUpdatedEventArgs> SettingUpdated;

        /// <summary>
        /// The setting of the given kind; null when the server has none.
        /// </summary>
        T GetSetting<T>() where T : CustomSettingBase;

        void UpdateSetting(CustomSettingBase setting);
    }
}
