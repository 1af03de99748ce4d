/*
 * WCF contract for fetching server data and polling by server id, initializing messaging from
 * either a client or a server, getting integration node data and the current time, and exchanging
 * messages as raw byte arrays.
 */
namespace GARVOLIX.TaskServer.Interface.Interfaces.Network
{
    using System;
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
    using GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes;

    [ServiceContract]
    public interface IServerNetwork
    {
        [OperationContract]
        MarshalServerData GetData(string serverId);

        [OperationContract]
        bool Poll(string serverId);

        /// <summary>
        /// WCF requires every operation name in a contract to be unique, so each
        /// InitializationMessaging overload is published under its own Name.
        /// </summary>
        [OperationContract(Name = "InitializationMessagingClient")]
        MarshalServerMessagingInitialized InitializationMessaging(MarshalClientMessagingInitData data);

        [OperationContract(Name = "InitializationMessagingServer")]
        MarshalServerMessagingInitialized InitializationMessaging(MarshalServerMessagingInitData data);

        [OperationContract]
        MarshalIntegrationData GetIntegrationNode();

        [OperationContract]
        DateTime GetDateNow(); 
        
        [OperationContract]
        Byte[] ProcessMessages(Byte[] messages);  
    }
}
