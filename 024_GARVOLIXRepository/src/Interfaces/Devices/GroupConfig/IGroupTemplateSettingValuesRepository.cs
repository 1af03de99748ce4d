/*
 * Repository for setting values that adds one query returning the values held by a given template
 * Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Devices.GroupConfig
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IGroupTemplateSettingValuesRepository : IRepository<MarshalSettingValue>
    {
        ICollection<MarshalSettingValue> GetTemplateValues(Guid templateGuid);
    }
}
