/*
 * Records whether a client workplace may log in to a server automatically, holds the related
 * server and client settings, and calls the auto-login facade. IsCanAutoLogin asks a given server.
 * Save and HasRegisteredAutoLogin first look up a server by id and then pass a second, destination
 * server id to that server's facade as data. The constructor and CreateMarshal convert to and from
 * the transfer object and leave either related object null when it is missing.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
using GARVOLIX.Client.Wcf;
using System;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.ConfigClient
{
    public class clAutoLoginClient : clObject
    {
        private bool _isAutoEnter;
        private clConfigServer _configServer;
        private clConfigClient _configClient;

        public bool IsAutoEnter
        {
            get { return _isAutoEnter; }
            set { _isAutoEnter = value; }
        }

        public clConfigServer ConfigServer
        {
            get { return _configServer; }
            set { _configServer = value; }
        }

        public clConfigClient ConfigClient
        {
            get { return _configClient; }
            set { _configClient = value; }
        }

    

        public clAutoLoginClient(MarshalAutoLoginClient mAutoLoginClient)
        {
            Guid = mAutoLoginClient.Guid;
            IsCreated = mAutoLoginClient.IsCreated;
            IsEdited = mAutoLoginClient.IsEdited;
            IsDeleted = mAutoLoginClient.IsDeleted;
            IsAutoEnter = mAutoLoginClient.IsAutoEnter;

            // Both related objects are optional; when one is absent its property stays null, and
            // CreateMarshal then leaves the matching fields unset.
            if (mAutoLoginClient.ConfigClient != null)
            {
                ConfigClient = new clConfigClient(mAutoLoginClient.ConfigClient);
            }

            if (mAutoLoginClient.ConfigServer != null)
            {
                ConfigServer = new clConfigServer(mAutoLoginClient.ConfigServer);
            }

        }

        public static bool IsCanAutoLogin(clConfigServer server, string login, string ip, string workplaceName)
        {
            // The facade makes the decision from the login, IP and workplace name; the client adds
            // no rules of its own.
            return ProcessManager.GetAutoLoginClientFacade(server).IsCanAutoLogin(login, ip, workplaceName);
        }

        /// <summary>
        /// Сохранить авторизующегося клиента в архиве автовходов
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="destServerId"></param>
        /// <param name="clientIp"></param>
        /// <param name="workplaceName"></param>
        /// <param name="isAutoEnter"></param>
        /// <param name="login"></param>
        public static void Save(string serverId, string destServerId, string clientIp, string workplaceName, bool isAutoEnter, string login)
        {
            // serverId picks which server's facade receives the call, while destServerId is only
            // forwarded as an argument, so the two ids can differ.
            ServerMetadata serverMetadata = ServerHolder.Instance.Get(serverId);
            ProcessManager.GetAutoLoginClientFacade(serverMetadata).Save(destServerId, clientIp, workplaceName, isAutoEnter, login);
        }

        public static bool HasRegisteredAutoLogin(string serverId, string destServerId, string clientIp, string workplaceName, string login)
        {
            ServerMetadata serverMetadata = ServerHolder.Instance.Get(serverId);
            // Uses the same lookup as Save, and only the facade's boolean answer comes back.
            return ProcessManager.GetAutoLoginClientFacade(serverMetadata).HasRegisteredAutoLogin(destServerId, clientIp, workplaceName, login);
        }

        new public MarshalAutoLoginClient CreateMarshal()
        {
            var mAutoLoginClient = new MarshalAutoLoginClient
                                       {
                                           IsCreated = IsCreated,
                                           IsEdited = IsEdited,
                                           IsDeleted = IsDeleted,
                                           Guid = Guid,
                                           IsAutoEnter = IsAutoEnter
                                       };

            // Each related object that is present is sent both in full and as its Guid, so the
            // transfer object carries the id even apart from the nested object.
            if (ConfigClient != null)
            {
                mAutoLoginClient.ConfigClient = ConfigClient.CreateMarshal();
                mAutoLoginClient.ConfigClientGuid = ConfigClient.Guid;
            }

            if (ConfigServer != null)
            {
                mAutoLoginClient.ConfigServer = ConfigServer.CreateMarshal();
                mAutoLoginClient.ConfigServerGuid = ConfigServer.Guid;
            }

            return mAutoLoginClient;
        }





    }
}
