/*
 * Client configuration repository whose existence check and single lookup are both keyed by an IP
 * string, plus a list lookup by system configuration Guid.
 */
namespace GARVOLIX.Repository.Interfaces.Configs
{
    using System;
    using System.Collections.Generic;

    using GARVOLIX.MarshalObjects.Marshal.Configs;
    using GARVOLIX.Repository.Interfaces.Utils;

    /// <summary>
    /// Репозиторий настроек одного клиента
    /// </summary>
    public interface IConfigClientRepository : IRepository<MarshalConfigClient>
    {
        bool IsExist(string ip);

        MarshalConfigClient GetByIp(string ip);

        List<MarshalConfigClient> GetByConfigSystem(Guid guid);
    }
}
