/*
 * List of settings passed across AppDomains, searchable by settings group and field identifier.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Контейнер для передачи настроек устройства, через границу AppDomains, по каналу связи.
    /// </summary>
    public class MarshalDeviceSettingCollection : List<MarshalDeviceSettingBase>
    {
        #region Methods

        public MarshalDeviceSettingBase Get(Enum group, Enum field)
        {
            // Matches both enums with object.Equals, skipping settings without a description;
            // returns the first match, or null if none.
            return this.FirstOrDefault(s =>
                s.DeviceSettingDescription != null &&
                object.Equals(s.DeviceSettingDescription.SettingsType, group) &&
                object.Equals(s.DeviceSettingDescription.FieldIdentificator, field));
        }

        #endregion // Methods
    }
}
