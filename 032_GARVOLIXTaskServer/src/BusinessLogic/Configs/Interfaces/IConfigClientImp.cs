/*
 * Reads and saves client configuration records by Guid, by parent system Guid, or by system Guid
 * plus IP; lists client IPs; and checks registration by IP and workplace name.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces
{
    public interface IConfigClientImp
    {
        MarshalConfigClient GetByGuid(Guid guid);

        List<MarshalConfigClient> GetAll();

        /// <summary>
        /// One overload builds the record from a system Guid and an IP; the other saves a whole
        /// record.
        /// </summary>
        Guid Save(Guid configSystemGuid, string clientIp);

        Guid Save(MarshalConfigClient mConfigClient);

        List<string> GetClientIps();

        List<MarshalConfigClient> GetByConfigSystem(Guid guid);

        MarshalConfigClient GetByClientIP(Guid configSystemGuid, string ip);

        bool IsRegistered(string ip, string workplaceName);
    }
}
