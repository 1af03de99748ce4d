/*
 * Repository for auto-login client entries, looked up by client configuration with or without a
 * server configuration, and removable per server or per client.
 */
namespace GARVOLIX.Repository.Interfaces.AutoLoginClient
{
    using System;

    using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IAutoLoginClientRepository : IRepository<MarshalAutoLoginClient>
    {
        MarshalAutoLoginClient GetByConfig(Guid configServerGuid, Guid configClientGuid);

        MarshalAutoLoginClient GetByConfig(Guid configClientGuid);

        void RemoveForServer(Guid serverGuid);

        void RemoveForClient(Guid clientGuid);

        /// <summary>
        /// Checks a destination server, client and user Guid together.
        /// </summary>
        bool HasRegisteredAutoLogin(Guid destServerGuid, Guid clientGuid, Guid userGuid);
    }
}
