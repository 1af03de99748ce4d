/*
 * Points the generic sync proxy at one discovered server by giving it a client contract built from
 * that server's metadata.
 */
using GARVOLIX.Synchronization;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Wcf;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class SynchronizationRemoteProvider : SyncProviderProxy
    {
        public SynchronizationRemoteProvider(ServerMetadata serverMetadata)
            : base(new ServerSynchronizationClientContract(serverMetadata))
        {
        }
    }
}
