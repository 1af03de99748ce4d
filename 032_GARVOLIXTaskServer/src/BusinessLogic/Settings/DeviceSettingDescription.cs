/*
 * Pairs a settings group with one field identifier, both held as System.Enum, after checking the
 * pair against the registered field lists.
 */
using System;

using GARVOLIX.TaskServer.BusinessLogic.Settings.Enums;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings
{
    public class DeviceSettingDescription
    {
        #region Fields

        private readonly System.Enum _deviceSettingsType;
        private readonly System.Enum _fieldIdentificator;

        #endregion

        #region Constructor

        public DeviceSettingDescription(Enum deviceSettingsGroup, Enum fieldIdentificator)
        {
            // Validation runs before either field is assigned, so an unregistered or mismatched
            // pair throws and no instance is created.
            DeviceSettingsFields.ThrowIfCheckFailed(deviceSettingsGroup, fieldIdentificator);
            _deviceSettingsType = deviceSettingsGroup;
            _fieldIdentificator = fieldIdentificator;
        }

        #endregion

        #region Properties

        public System.Enum SettingsType
        {
            get { return this._deviceSettingsType; }
        }

        public System.Enum FieldIdentificator
        {
            get { return this._fieldIdentificator; }
        }

        #endregion
    }
}
