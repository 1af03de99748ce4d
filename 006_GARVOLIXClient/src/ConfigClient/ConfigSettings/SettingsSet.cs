/*
 * Caches custom settings per setting class. The first request loads a setting and later requests
 * reuse it. An update is saved through the custom setting facade, stored in the cache and
 * announced by SettingUpdated. One lock guards the dictionary.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings;
using GARVOLIX.Client.Wcf;

namespace GARVOLIX.Client.ConfigClient.ConfigSettings
{
    /// <summary>
    /// Custom settings loaded from the configuration server on first use and kept for the client;
    /// an update is saved on the server and raised to the followers.
    /// </summary>
    public class SettingsSet : ISettingsSet
    {
        private readonly object _syncRoot = new object();
        private readonly Dictionary<Type, CustomSettingBase> _settings = new Dictionary<Type, CustomSettingBase>();

        public event EventHandler<SettingsUpdatedEventArgs> SettingUpdated;

        public T GetSetting<T>() where T : CustomSettingBase
        {
            lock (_syncRoot)
            {
                CustomSettingBase setting;
                if (!_settings.TryGetValue(typeof(T), out setting))
                {
                    // Loading runs under the lock, so parallel first requests load only once. A
                    // null result is not cached, so the next call tries again.
                    setting = CustomSettingBase.Load<T>();
                    if (setting != null)
                    {
                        _settings[typeof(T)] = setting;
                    }
                }
                return (T)setting;
            }
        }

        public void UpdateSetting(CustomSettingBase setting)
        {
            setting.SetEdited();
            setting.Guid = ProcessManager.GetCustomSettingFacade().Save(setting.CreateMarshal());
            setting.SetSavedOK();
            lock (_syncRoot)
            {
                // Keyed by the runtime type, which matches GetSetting's key only when T is the
                // setting's exact class.
                _settings[setting.GetType()] = setting;
            }

            // Raised outside the lock; if Save throws, neither the cache nor the followers see the
            // update.
            var handler = SettingUpdated;
            if (handler != null)
            {
                handler(this, new SettingsUpdatedEventArgs(setting));
            }
        }
    }
}
