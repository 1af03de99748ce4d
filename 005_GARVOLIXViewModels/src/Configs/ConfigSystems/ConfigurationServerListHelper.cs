/*
 * Pushes a configuration system's server list into client-wide state. Fill registers the system's
 * server URLs with ClientParameters, rebuilds the ServerHolder registry from the system's servers,
 * starts the availability and time dispatchers on that registry, then reinitializes the
 * server-list view model. FillServerHolder can also be called alone to rebuild the registry and
 * restart the dispatchers without registering or touching the list view.
 */
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Task.Core;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Tasks;
using GARVOLIX.TaskClient.Core.Wcf;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems
{
	public class ConfigurationServerListHelper
	{
		public static void Fill(clConfigSystem configSystem, bool reset = false,string mainServerId = "")
		{
			if (configSystem == null) 
				return;
		    // An omitted, empty or blank id falls back to ClientParameters.ConfigurationServerId,
		    // which is then registered as the main server.
		    if (string.IsNullOrWhiteSpace(mainServerId))
		    {
                mainServerId = ClientParameters.ConfigurationServerId;
		    }
            var servers = configSystem.ConfigServers.Select(cs => cs.Url).ToList();
            ClientParameters.RegisterConfigSystem(configSystem.Guid, servers,mainServerId);
            FillServerHolder(configSystem);
			var vm = IoCServiceViewModels.Instance.Get<ListServers.IListServersControlVm>();
			// With reset true the list's selection is cleared before its initialization state is
			// reset and it is initialized again.
			if (reset)
				vm.ResetSelected();
			vm.ResetInitialization();
			vm.Initialization();
		}

		public static void FillServerHolder(clConfigSystem configSystem)
		{
            // Both caches are cleared first, so servers from an earlier fill are not kept beside
            // the new ones.
            ServerHolder.Instance.Clear();
            TaskStatusCache.Instance.Clear();

            foreach (var item in configSystem.ConfigServers)
			{
                var serverMeta = new ServerMetadata(item.Url,item.ServerId) { ServiceDisplayName = item.DisplayName};
				ServerHolder.Instance.RegisterOrUpdate(serverMeta);
			}

		    GARVOLIX.Task.Core.NodeBase.DiscoveryBase.ServerAvailabilityDispatcher.Instance.Start(
					sm => ProcessManager.GetServerNetwork(sm).Poll(sm.ServerId),
                    ServerHolder.Instance
					, IoCServiceViewModels.Instance.Get<IUpdaterServerIp>()
					, ClientParameters.IntervalCheckAvailabityServer
					, ClientParameters.IntervalFindServerInNetwork , 3);

            ServerTimeDispatcher.Instance.Start(ServerHolder.Instance);
		}
	}
}
