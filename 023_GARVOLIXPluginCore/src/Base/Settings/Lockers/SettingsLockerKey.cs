/*
 * Wraps a string so that a hybrid locker can match locks by it; two keys match only when both are
 * SettingsLockerKey holding equal strings.
 */
using Base = GARVOLIX.PluginCore.Base;
using ExceptionHelper = GARVOLIX.PluginCore.Helpers.ExceptionHelper;

namespace GARVOLIX.PluginCore.Base.Settings.Lockers
{
    internal class SettingsLockerKey : Base.Lockers.ILockerKey
    {
        private readonly string _key;

        /// <summary>
        /// new instance SettingsLockerKey
        /// </summary>
        /// <param name="key">key lock</param>
        public SettingsLockerKey(string key)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(key, "SessionLockerKey key is null");

            _key = key;
        }

        /// <summary>
        /// Implemented explicitly, so it runs only through an ILockerKey reference.
        /// </summary>
        bool Base.Lockers.ILockerKey.Equals(object key)
        {
            var locker = key as SettingsLockerKey;
            if (locker == null)
                return false;

            // Ordinal, case-sensitive string comparison.
            return _key.Equals(locker._key);
        }
    }
}
