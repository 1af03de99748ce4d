/*
 * Repository for group-configuration settings that also exposes setting values, either all as a
 * List or for one setting Guid as an ICollection.
 */
namespace GARVOLIX.Repository.Interfaces.Devices.GroupConfig
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IGroupSettingsRepository : IRepository<MarshalSetting>
    {
        /// <summary>
        /// Filters settings by a template type Guid.
        /// </summary>
        IEnumerable<MarshalSetting> GetSettingsOfType(Guid templateTypeGuid);

        List<MarshalSettingValue> GetAllPossibleValues();

        ICollection<MarshalSettingValue> GetPossibleValues(Guid settingGuid);
    }
}
