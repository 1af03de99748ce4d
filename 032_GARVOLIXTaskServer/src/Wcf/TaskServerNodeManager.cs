/*
 * A factory that hands out client contracts for the remote facades of the node given by
 * ServerMetadata, each typed by its facade interface.
 */
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Wcf.Contracts;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces.Network;
using GARVOLIX.TaskServer.Core.MultiNodes;

namespace GARVOLIX.TaskServer.Wcf
{
	public static class TaskServerNodeManager
	{
		/// <summary>
		/// Возвращает клиентскую часть с контракта на запуск\остановку службы правил тревоги.
		/// </summary>
		/// <param name="serverMetadata"></param>
		/// <returns></returns>
		public static IAlarmServiceExecuteFacade GetAlarmRuleFacade(ServerMetadata serverMetadata)
		{
			// Each call builds a new contract and nothing is cached, so every caller gets its own
			// instance.
			return new AlarmServiceExecuteFacadeClientContract(serverMetadata);
		}

		public static IServerSynchronizationFacade GetServerSynchronizationFacade(ServerMetadata serverMetadata)
		{
			// The sync contract's constructor takes NodeBaseMetadata, so the ServerMetadata passed
			// here must convert to it.
			return new ServerSynchronizationClientContract(serverMetadata);
		}

		public static IUnistallFromConfigFacade GetUnistallFromConfigFacade(ServerMetadata serverMetadata)
		{
			return new UnistallFromConfigClientContract(serverMetadata);
		}

		public static IServerNetwork GetServerNetworkFacade(ServerMetadata serverMetadata)
		{
			return new ServerNetworkClientContract(serverMetadata);
		}
	}
}
