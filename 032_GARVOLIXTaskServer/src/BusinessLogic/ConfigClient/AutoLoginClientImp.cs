/*
 * Decides whether a user may be signed in automatically from a client machine, and stores or
 * removes the per-client records that grant it. A client is identified by a client config whose IP
 * field is matched against either the caller's IP or its workplace name, looked up within the
 * current server's config system, so one machine may have two configs. Each auto-login record ties
 * one client config to a target server and a user. Save upserts or deletes these records for every
 * matching config, while IsCanAutoLogin and HasRegisteredAutoLogin only read them.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.AutoLoginClient;
using GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Exceptions;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigClient
{
    /// <summary>
    /// Реализация бизнес-логики для автоматического входа клиента
    /// </summary>
    internal class AutoLoginClientImp : BusinessLogicBaseImp<MarshalAutoLoginClient,
        IAutoLoginClientRepository,
        IValidator<MarshalAutoLoginClient>>,
        IAutoLoginClientImp
    {
        #region Implementation of IAutoLoginClientImp

        /// <summary>
        /// Gets can should auto authorization for specified user
        /// </summary>
        /// <param name="login">User login</param>
        /// <param name="ip">IP address of the client</param>
        /// <param name="workplaceName">Workplace name of the client</param>
        /// <returns>Is can authorization</returns>
        public bool IsCanAutoLogin(string login, string ip, string workplaceName)
        {
            // Any failure during the check, such as a lookup throwing, is treated as "no
            // auto-login" rather than passed to the caller.
            try
            {
                var marshalUser = IoCServiceServer.Instance.Get<IUserImp>().GetByLogin(login);
                if (marshalUser == null) return false;

                // Only configs belonging to the current server node's config system are searched,
                // and only records for this server count.
                var serverGuid = ServerNodeParameters.Instance.CurrentServer.Guid;
                var serverSystemGuid = ServerNodeParameters.Instance.CurrentServer.ConfigSystemGuid;
                var userGuid = marshalUser.Guid;

                // The workplace-name config is tried first and the IP config only if that fails;
                // either match is enough to allow auto-login.
                return IsCanAutoLoginInternal(serverSystemGuid, serverGuid, workplaceName, userGuid)
                || IsCanAutoLoginInternal(serverSystemGuid, serverGuid, ip, userGuid);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the param
        /// </summary>
        /// <param name="destServerId"></param>
        /// <param name="ip">IP address of the client</param>
        /// <param name="workplaceName">Workplace name of the client</param>
        /// <param name="isAutoEnter"> Auto-enter enable flag</param>
        /// <param name="login">User login</param>
        public void Save(string destServerId, string ip, string workplaceName, bool isAutoEnter, string login)
        {
            // Unlike IsCanAutoLogin, no exceptions are caught here, so lookup and repository
            // errors reach the caller.
            var serverSystemGuid = ServerNodeParameters.Instance.CurrentServer.ConfigSystemGuid;

            var configClientImp = IoCServiceServer.Instance.Get<IConfigClientImp>();

            var clientByIP = configClientImp.GetByClientIP(serverSystemGuid, ip);//Конфиг клиента по ip
            // The workplace name is looked up by the same IP-field match, because a client config
            // may have been registered under its workplace name instead of an address.
            var clientByWorkplace = configClientImp.GetByClientIP(serverSystemGuid, workplaceName);//конфиг клиента по имени рабочего места


            // At least one registered client config is required; with neither the call throws
            // instead of silently doing nothing.
            if (clientByIP == null && clientByWorkplace == null)
                throw new BusinessLogicException(TaskServerResources.AutoLoginClientImp_RegisteredClientConfigNotFound);

            var serverImp = IoCServiceServer.Instance.Get<IConfigServerImp>();

            MarshalConfigServer destServer = serverImp.GetByServerId(destServerId);

            // The no-op branch covers enabling auto-login to an unknown server. Disabling with an
            // unknown server still proceeds, using Guid.Empty as the server, which does not matter
            // because deletion looks records up by client only.
            if (isAutoEnter && destServer == null)
            {
                //если сервера нет и требуется включить авто вход для него - то ничего делать не нужно
            }
            else
            {
                MarshalUser marshalUser = null;
                if (!string.IsNullOrEmpty(login))
                    marshalUser = IoCServiceServer.Instance.Get<IUserImp>().GetByLogin(login);

                // An empty or unknown login stores Guid.Empty as the user.
                var userGuid = marshalUser == null ? Guid.Empty : marshalUser.Guid;

                var serverGuid = destServer == null ? Guid.Empty : destServer.Guid;

                // When both configs exist, both get the same record change, so the IP and the
                // workplace name stay consistent.
                if (clientByIP != null)
                    SaveInternal(serverGuid, clientByIP.Guid, isAutoEnter, userGuid);

                if (clientByWorkplace != null)
                    SaveInternal(serverGuid, clientByWorkplace.Guid, isAutoEnter, userGuid);
            }
        }

        /// <summary>
        /// Удаляет для данного сервера вхождения авторизации
        /// </summary>
        /// <param name="serverId">Идентификатор сервера</param>
        public void RemoveForServer(string serverId)
        {
            _repository.RemoveForServer(Guid.Parse(serverId));
        }

        /// <summary>
        /// Удалить для клиента
        /// </summary>
        /// <param name="clientId">guid конфигурации клиента</param>
        public void RemoveForClient(Guid clientId)
        {
            _repository.RemoveForClient(clientId);
        }

        #endregion

        #region Реализация метода FillData

        protected override void FillData(MarshalAutoLoginClient mEntity, bool isLoadChild = true)
        {
            if (isLoadChild && mEntity.ConfigServer == null && mEntity.ConfigServerGuid != Guid.Empty)
            {
                mEntity.ConfigServer = IoCServiceServer.Instance.Get<IConfigServerImp>().GetByGuid(mEntity.ConfigServerGuid);
            }

            if (isLoadChild && mEntity.ConfigServer == null && mEntity.ConfigServerGuid != Guid.Empty)
            {
                mEntity.ConfigServer = IoCServiceServer.Instance.Get<IConfigServerImp>().GetByGuid(mEntity.ConfigServerGuid);
            }
        }

        #endregion

        #region Internal impl

        //Internal impl of save
        private void SaveInternal(Guid serverGuid, Guid clientGuid, bool isAutoEnter, Guid userGuid)
        {
            // The lookup is by client config alone, so each client holds at most one record here.
            // Enabling for another server or user overwrites the existing record instead of adding
            // a second one.
            var autoLoginInfo = _repository.GetByConfig(clientGuid);

            if (isAutoEnter)
            {
                if (autoLoginInfo == null)
                {
                    autoLoginInfo = new MarshalAutoLoginClient
                    {
                        IsCreated = true,
                        Guid = Guid.NewGuid(),
                        ConfigServerGuid = serverGuid,
                        ConfigClientGuid = clientGuid,
                        UserGuid = userGuid
                    };
                }
                else
                {
                    autoLoginInfo.SetEdited();
                    autoLoginInfo.ConfigServerGuid = serverGuid;
                    autoLoginInfo.ConfigClientGuid = clientGuid;
                    autoLoginInfo.UserGuid = userGuid;
                }

                // The record is flagged as created or edited above, then passed to the inherited
                // Save.
                Save(autoLoginInfo);
            }
            else
            {
                // Disabling when no record exists is a no-op.
                if (autoLoginInfo != null)
                {
                    autoLoginInfo.SetDeleted();
                    Save(autoLoginInfo);
                }
            }
        }

        //Check entry access for specified user and client
        private bool IsCanAutoLoginInternal(Guid configSystemGuid, Guid configServerGuid, string ip, Guid userGuid)
        {
            var clientConfig = IoCServiceServer.Instance.Get<IConfigClientImp>().GetByClientIP(configSystemGuid, ip);
            if (clientConfig == null)
                return false;

            MarshalAutoLoginClient autoLogin;
            // This lookup also filters on the server, so a record pointing to another server does
            // not grant auto-login here. The stored user must also equal the requesting user.
            autoLogin = _repository.GetByConfig(configServerGuid, clientConfig.Guid);
            return autoLogin != null && autoLogin.UserGuid == userGuid;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Checks for a record matching the destination server, the client (workplace config first,
        /// then IP config) and the user. Any exception ends in false, including one from an
        /// unparsable destServerId or a login with no user.
        /// </summary>
        public bool HasRegisteredAutoLogin(string destServerId, string ip, string workplaceName, string login)
        {
            try
            {
                var destGuid = Guid.Parse(destServerId);
                var serverSystemGuid = ServerNodeParameters.Instance.CurrentServer.ConfigSystemGuid;
                var configClientImp = IoCServiceServer.Instance.Get<IConfigClientImp>();
                var clientByIP = configClientImp.GetByClientIP(serverSystemGuid, ip);//Конфиг клиента по ip
                var clientByWorkplace = configClientImp.GetByClientIP(serverSystemGuid, workplaceName);//конфиг клиента по имени рабочего места
                var marshalUser = IoCServiceServer.Instance.Get<IUserImp>().GetByLogin(login);

                if (clientByWorkplace != null 
                    && _repository.HasRegisteredAutoLogin(destGuid, clientByWorkplace.Guid, marshalUser.Guid))
                {
                    return true;
                }

                if (clientByIP != null 
                    && _repository.HasRegisteredAutoLogin(destGuid, clientByIP.Guid, marshalUser.Guid))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
