/*
 * Static factory that builds WCF client contracts for a server, with each method wrapping the
 * given ServerMetadata in a new client object. The caller only sees that object through its server
 * interface. Each call returns a fresh instance, and nothing is cached or shared between calls.
 */
namespace GARVOLIX.TaskClient.Core.Wcf
{
    using GARVOLIX.Task.Core.DiscoveryServers;
    using GARVOLIX.TaskServer.Core.MultiNodes;
    using GARVOLIX.TaskServer.Interface;
    using GARVOLIX.TaskServer.Interface.Interfaces;
    using GARVOLIX.TaskServer.Interface.Interfaces.Network;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;

    public static class ProcessManager
    {
        public static IProcessDispatcher GetProcessDispatcher(ServerMetadata serverMetadata)
        {
            return new ProcessDispatcherClientContract(serverMetadata);
        }
        public static IServerNetwork GetServerNetwork(ServerMetadata serverMetadata)
        {
            return new ServerNetworkClientContract(serverMetadata);
        }
        public static IDataStreaming GetDataStreaming(ServerMetadata serverMetadata)
        {
            return new DataStreamingClientContract(serverMetadata);
        }
        public static IServerParamImp GetServerParams(ServerMetadata serverMetadata)
        {
            return new ServerParamsClientContract(serverMetadata);
        }
    }
}
