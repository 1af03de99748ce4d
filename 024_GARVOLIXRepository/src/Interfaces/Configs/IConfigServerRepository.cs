/*
 * Server configuration repository with lookups by string server id and by system configuration
 * Guid, an existence check by Guid and a list of servers with devices.
 */
namespace GARVOLIX.Repository.Interfaces.Configs
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using GARVOLIX.Repository.Interfaces.Utils;

    /// <summary>
    /// Репозиторий настроек одного сервера
    /// </summary>
    public interface IConfigServerRepository : IRepository<MarshalConfigServer>
    {
        /// <summary>
        /// Keyed by a string server id, not by the Guid that IsExist takes.
        /// </summary>
        MarshalConfigServer GetByServerId(string serverId);

        List<MarshalConfigServer> GetByConfigSystem(Guid guidConfigSystem);

        bool IsExist(Guid guid);

        List<MarshalConfigServer> GetAllWithDevice();
    }
}
