/*
 * Extends the generic repository for archive settings with a lookup by server configuration Guid
 * and an existence check by Guid.
 */
namespace GARVOLIX.Repository.Interfaces.ArchiveSystemSettings
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IArchiveSettingsRepository : IRepository<MarshalArchiveSettings>
    {
        MarshalArchiveSettings Get(Guid configServerGuid);

        bool IsExist(Guid guid);
    }
}
