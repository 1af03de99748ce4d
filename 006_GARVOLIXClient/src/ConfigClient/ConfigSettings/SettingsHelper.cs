using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings
{
    /// <summary>
    /// Reads the typed value of a custom setting from the client's settings set.
    /// </summary>
    public static class SettingsHelper
    {
        /// <summary>
        /// The value of the setting of kind TSetting; default(TValue) when the server has no such setting.
        /// </summary>
        public static TValue GetSettingValue<TSetting, TValue>() where TSetting : CustomSetting<TValue>
        {
            var setting = IoCClient.Instance.Get<ISettingsSet>().GetSetting<TSetting>();
            return setting != null ? setting.TypedValue : default(TValue);
        }
    }
}
