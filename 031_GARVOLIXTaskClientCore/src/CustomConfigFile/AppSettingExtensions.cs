/*
 * Typed overloads over BaseConfigFile's string-keyed app settings. Each one turns the
 * AppSettingConstants value into a key with ToString and forwards to the string-keyed method of
 * the same name. Renaming a constant therefore changes the key read from or written to the file,
 * and settings saved under the old name are no longer found.
 */
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.Utils.FileSystem;

namespace GARVOLIX.TaskClient.Core.CustomConfigFile
{
    /// <summary>
    /// The client's appSettings are addressed by <see cref="AppSettingConstants"/>: the key in the
    /// file is the constant's name.
    /// </summary>
    public static class AppSettingExtensions
    {
        public static string GetAppSetting(this BaseConfigFile configFile, AppSettingConstants key)
        {
            return configFile.GetAppSetting(key.ToString());
        }

        public static int GetAppSettingAsInt(this BaseConfigFile configFile, AppSettingConstants key, int defaultValue)
        {
            return configFile.GetAppSettingAsInt(key.ToString(), defaultValue);
        }

        public static bool GetAppSettingAsBool(this BaseConfigFile configFile, AppSettingConstants key, bool defaultValue)
        {
            return configFile.GetAppSettingAsBool(key.ToString(), defaultValue);
        }

        public static void SetAppSetting(this BaseConfigFile configFile, AppSettingConstants key, object value)
        {
            configFile.SetAppSetting(key.ToString(), value);
        }
    }
}
