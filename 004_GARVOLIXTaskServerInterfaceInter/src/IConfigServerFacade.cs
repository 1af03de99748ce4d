/*
 * WCF contract for reading, filling and saving configuration server records; it also exposes
 * Restart.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - IConfigServerFacade

    [ServiceContract]
    public interface IConfigServerFacade
    {
        [OperationContract]
        List<MarshalConfigServer> GetAll();

        [OperationContract]
        MarshalConfigServer GetByGuid(Guid guid);

        /// <summary>
        /// Takes no arguments and returns one MarshalConfigServer.
        /// </summary>
        [OperationContract]
        MarshalConfigServer Fill();

        [OperationContract]
        Guid Save(MarshalConfigServer mConfigServer);

        [OperationContract]
        List<MarshalConfigServer> GetWithoutConfigSystem();

        [OperationContract]
        void Restart();

        [OperationContract]
        bool HasAnyChannels(MarshalConfigServer server, List<Guid> list);

        [OperationContract]
        List<MarshalConfigServer> GetAllWithDevice();

        /// <summary>
        /// Looks a server up by its string server id rather than by its Guid.
        /// </summary>
        [OperationContract]
        MarshalConfigServer GetByServerId(string serverId);
    }

    #endregion
}
