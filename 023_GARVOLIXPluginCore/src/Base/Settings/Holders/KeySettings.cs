/*
 * Builds a settings key whose name joins the setting type's name and the device GUID with
 * underscores, adding the channel number and stream type when given; keys are equal when those
 * names match ignoring case.
 */
using System;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Helpers;

namespace GARVOLIX.PluginCore.Base.Settings.Holders
{
    /// <summary>
    /// KeySettings
    /// </summary>
    public class KeySettings : IKeySettings
    {
        /// <summary>
        /// setting name key 
        /// </summary>
        public string KeyName { get; private set; }
        /// <summary>
        /// setting type 
        /// </summary>
        public Type SettingType { get; private set; }

        /// <summary>
        /// new instance of KeySettings
        /// </summary>
        public KeySettings(Type settingType, Guid deviceGuid, int? channelNumber = null, StreamTypes? streamType = null)
        {
            SettingType = settingType;

            ExceptionHelper.ThrowIfArgumentIsNull(settingType, "settingType is null");
            ExceptionHelper.ThrowIfArgumentIsNull(deviceGuid, "deviceGuid is null");
            
            // A stream type takes precedence over the channel check; if the stream type is set but
            // the channel is null, the channel slot is empty, e.g. "Int32_{guid}__{stream}".
            if (streamType.HasValue)
            {
                KeyName = string.Format("{0}_{1}_{2}_{3}", settingType.Name, deviceGuid, channelNumber,streamType);
            }
            else if (channelNumber.HasValue)
            {
                // Example: type Int32, channel 2 and no stream type give "Int32_{guid}_2".
                KeyName = string.Format("{0}_{1}_{2}", settingType.Name, deviceGuid, channelNumber);
            }
            else
            {
                KeyName = string.Format("{0}_{1}", settingType.Name, deviceGuid);
            }
        }

        #region Overrided methods
        /// <summary>
        /// comparison key with the current
        /// </summary>
        /// <param name="obj">key</param>
        public override bool Equals(object obj)
        {
            var key = obj as IKeySettings;
            if (key == null)
            {
                return false;
            }

            // Only the names are compared, case-insensitively, so any IKeySettings with the same
            // name counts as equal.
            return string.Equals(KeyName, key.KeyName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// hash key instance KeySettings
        /// </summary>
        public override int GetHashCode()
        {
            // The hash mixes the name's hash with the runtime type's hash.
            return KeyName.GetHashCode() ^ GetType().GetHashCode();
        }

        #endregion
    }
}
