/*
 * Endpoint names that the client contracts return from WcfEndpointName, one for each facade: alarm
 * rule execution, server synchronization and config clearing.
 */
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Wcf.Contracts;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces.Network;
using GARVOLIX.TaskServer.Core.MultiNodes;

namespace GARVOLIX.TaskServer.Wcf
{
	public class TaskServerNetworkConstans
	{
		public const string AlarmServiceExecuteFacade = "AlarmServiceExecuteFacadeServer";
		public const string ServerSynchronizationFacade = "ServerSynchronizationFacade";
		public const string UnistallFromConfigFacade = "UnistallFromConfigFacade";
	}
}
