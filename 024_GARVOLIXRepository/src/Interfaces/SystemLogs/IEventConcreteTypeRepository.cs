/*
 * Repository for concrete event types, with a lookup by id and a list filtered by event subtype
 * Guid.
 */
using System.Collections.Generic;

namespace GARVOLIX.Repository.Interfaces.SystemLogs
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IEventConcreteTypeRepository : IRepository<MarshalEventConcreteType>
    {
        /// <summary>
        /// Keyed by an int, unlike the inherited GetByGuid.
        /// </summary>
        MarshalEventConcreteType GetById(int id);

        List<MarshalEventConcreteType> GetAll(Guid eventSubTypeGuid);
    }
}
