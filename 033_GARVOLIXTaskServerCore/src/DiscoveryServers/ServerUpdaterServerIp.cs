/*
 * Refreshes a remote server's address through discovery and persists a changed IP.
 * FindAndUpdateUrl lets the base discovery update the metadata, then compares the address before
 * and after with trailing slashes removed. Only when it changed does it write server id, IP and
 * port through the injected IConfigServerUpdate. The current server is never searched for or
 * updated.
 */
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.Wcf.Holders;

namespace GARVOLIX.TaskServer.Core.DiscoveryServers
{
    /// <summary>
    /// Обновление ip-адресов сервера
    /// </summary>
    public class ServerUpdaterServerIp : UpdaterServerIp
    {
        private readonly IConfigServerUpdate _configServerUpdate;
        public ServerUpdaterServerIp(IServerDiscoveryBase serverDiscovery, IConfigServerUpdate configServerUpdate) : base(serverDiscovery)
        {
            this._configServerUpdate = configServerUpdate;
        }

        /// <summary>
        /// Найти новый адрес сервера и обновить в случае успеха
        /// </summary>
        /// <param name="sm"></param>
        /// <param name="resultNetworkContext">Полученный контекст</param>
        /// <param name="time"></param>
        /// <returns></returns>
        public override bool FindAndUpdateUrl(ServerMetadata sm, out NetworkContext resultNetworkContext, int time = 5000)
        {
            resultNetworkContext = null;
            // The local server is reported as found without searching, leaving
            // resultNetworkContext null.
            if (sm.ServerId == ServerNodeParameters.Instance.CurrentServer.ServerId)
                return true;
            var oldAddress = sm.Address.TrimEnd('/');
            var result = base.FindAndUpdateUrl(sm, out resultNetworkContext, time);
            if (!result)
                return false;
            var newAddress = sm.Address.TrimEnd('/');
            if (oldAddress.Equals(newAddress))
                return true;
            // A changed address whose context has no database IP still returns true but is not
            // persisted.
            if (resultNetworkContext != null && resultNetworkContext.IpInDb != null)
            {
                _configServerUpdate.Update(sm.ServerId, resultNetworkContext.IpInDb.Ip, sm.Port);
            }

            return true;
        }

        /// <summary>
        /// Проверяет возможность обновления ip-адреса
        /// </summary>
        /// <param name="sm"></param>
        /// <returns></returns>
        public override bool CanUpdate(ServerMetadata sm)
        {
            return sm.ServerId != ServerNodeParameters.Instance.CurrentServer.ServerId;
        }
    }
}
