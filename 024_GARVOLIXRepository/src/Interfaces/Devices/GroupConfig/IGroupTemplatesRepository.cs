/*
 * Repository for group templates that adds one query returning the templates of a given type Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Devices.GroupConfig
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IGroupTemplatesRepository : IRepository<MarshalGroupTemplate>
    {
        ICollection<MarshalGroupTemplate> GetTemplatesOfType(Guid typeGuid);
    }
}
