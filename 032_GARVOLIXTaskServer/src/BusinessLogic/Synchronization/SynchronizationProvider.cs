/*
 * Adapts a discovered server for synchronization by wrapping its metadata in a
 * ServerSynchronizationClientContract and handing that to the SyncProviderProxy base.
 */
using GARVOLIX.Synchronization;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Wcf;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class SynchronizationProvider : SyncProviderProxy
    {
        public SynchronizationProvider(ServerMetadata serverMetadata)
            : base(new ServerSynchronizationClientContract(serverMetadata)) { }
    }
}
