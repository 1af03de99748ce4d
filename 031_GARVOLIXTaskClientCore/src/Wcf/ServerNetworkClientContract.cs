using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Nodes.Nodes;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Interface.Interfaces.Network;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskClient.Core.Wcf
{
    /// <summary>
    /// Client side of another server's "ServerNetwork" service. Calls are forwarded one to one.
    /// </summary>
    public class ServerNetworkClientContract : ClientContract<IServerNetwork>, IServerNetwork
    {
        public ServerNetworkClientContract(NodeBaseMetadata server)
            : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return ServerNetworkConstants.ServerNetwork; }
        }

        public MarshalServerData GetData(string serverId)
        {
            return wrapper.Execute(proxy => proxy.GetData(serverId));
        }

        public bool Poll(string serverId)
        {
            return wrapper.Execute(proxy => proxy.Poll(serverId));
        }

        public MarshalServerMessagingInitialized InitializationMessaging(MarshalClientMessagingInitData data)
        {
            return wrapper.Execute(proxy => proxy.InitializationMessaging(data));
        }

        public MarshalServerMessagingInitialized InitializationMessaging(MarshalServerMessagingInitData data)
        {
            return wrapper.Execute(proxy => proxy.InitializationMessaging(data));
        }

        public MarshalIntegrationData GetIntegrationNode()
        {
            return wrapper.Execute(proxy => proxy.GetIntegrationNode());
        }

        public byte[] ProcessMessages(byte[] messages)
        {
            return wrapper.Execute(proxy => proxy.ProcessMessages(messages));
        }

        public DateTime GetDateNow()
        {
            return wrapper.Execute(proxy => proxy.GetDateNow());
        }
    }
}
