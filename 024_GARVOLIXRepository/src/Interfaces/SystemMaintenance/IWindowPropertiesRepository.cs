/*
 * Repository for window properties, keyed either by surveillance Guid or by user Guid.
 */
namespace GARVOLIX.Repository.Interfaces.SystemMaintenance
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
    using GARVOLIX.Repository.Interfaces.Utils;

    /// <summary>
    /// Интерфейс репозитория для работы с таблицей со свойствами видеоокна
    /// </summary>
    public interface IWindowPropertiesRepository : IRepository<MarshalWindowProperties>
    {
        /// <summary>
        /// This lookup and ExistForSurv take a surveillance Guid; DeleteAll and GetWindowProperties
        /// take a user Guid.
        /// </summary>
        List<MarshalWindowProperties> GetAllBySurvGuid(Guid survGuid);

        void DeleteAll(Guid user);

        List<MarshalWindowProperties> GetWindowProperties(Guid user);

        bool ExistForSurv(Guid survGuid);
    }
}
