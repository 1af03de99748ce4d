/*
 * Client-side proxy for archive settings: each public method forwards its arguments through the
 * inherited wrapper to the matching IArchiveSettingsFacade operation on the task server described
 * by ServerMetadata, and returns that operation's result unchanged.
 */
using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
    /// <summary>
    /// Used by client application to communicate with tasks server
    /// </summary>
    public class ArchiveSettingsFacadeClientContract : ClientContract<IArchiveSettingsFacade>, IArchiveSettingsFacade
    {
        /// <summary>
        /// Buffered transfer mode makes WCF hold each whole message in memory rather than stream
        /// it.
        /// </summary>
        public ArchiveSettingsFacadeClientContract(ServerMetadata serverMetadata) : base(serverMetadata, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName { get { return "ArchiveSettingsFacade"; } }

        public MarshalArchiveSettings GetOrCreate(Guid configServerGuid)
        {
            return wrapper.Execute(proxy => proxy.GetOrCreate(configServerGuid));
        }

        public Guid Save(MarshalArchiveSettings settings)
        {
            return wrapper.Execute(proxy => proxy.Save(settings));
        }
    }
}
