/*
 * WCF client for the server synchronization facade that also acts as an ISyncProviderProxy.
 * BeginSession, GetChanges, ApplyChanges and EndSession share one proxy and channel kept in
 * fields. BeginSession opens them and EndSession closes them, so these calls must run in that
 * order on one instance. Any failure aborts the channel, releases the wrapper's factory and
 * rethrows. The two query methods instead go through wrapper.Execute on each call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.TaskServer.Wcf.Contracts;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.MarshalObjects.Marshal.Sync;

namespace GARVOLIX.TaskServer.Wcf
{
	/// <summary>
	/// Контракт синхронизации.
	/// </summary>
	public class ServerSynchronizationClientContract : ClientContract<IServerSynchronizationFacade>, IServerSynchronizationFacade, ISyncProviderProxy
	{
		/// <summary>
		/// These fields hold the open session between calls; a second BeginSession replaces them.
		/// </summary>
		IClientChannel _channel = null;
		 IServerSynchronizationFacade _proxy;

		/// <summary>
		/// Создает экземпляр контракта с одной точкой присоединения.
		/// </summary>
		/// <param name="server">Сервер.</param>
		public ServerSynchronizationClientContract(NodeBaseMetadata server)
			: base(server, TransferMode.Buffered)
		{ }

		/// <summary>
		/// Заменяет базовую реализацию.
		/// </summary>
		protected override string WcfEndpointName
		{
			get
			{
				return TaskServerNetworkConstans.ServerSynchronizationFacade;
			}
		}

		public Guid BeginSession(SyncSessionContext syncSessionContext)
		{
			try
			{
				// This is the only place _proxy and _channel are set, so the other session methods
				// need it to have run first.
				_proxy = wrapper.GetProxy();
				_channel = _proxy as IClientChannel;
				_channel.Open();

				return _proxy.BeginSession(syncSessionContext);
			}
			catch (Exception)
			{
				if (_channel != null)
					_channel.Abort();
				wrapper.ReleaseFactory();
				throw;
			}
		}

		public ChangeBatch GetChanges(Guid syncGuid, RequestChangeBatch requestChangeBatch)
		{
			try
			{
				return _proxy.GetChanges(syncGuid, requestChangeBatch);
			}
			catch (Exception)
			{
				if (_channel != null)
					_channel.Abort();
				wrapper.ReleaseFactory();
				throw;
			}
		}

		public ApplyChangesStatistics ApplyChanges(Guid syncGuid, ChangeBatch changeBatch)
		{
			try
			{
				return _proxy.ApplyChanges(syncGuid, changeBatch);
			}
			catch (Exception)
			{
				if (_channel != null)
					_channel.Abort();
				wrapper.ReleaseFactory();
				throw;
			}
		}

		public void EndSession(Guid syncGuid, bool isRollback, bool isRestart)
		{
			try
			{
				_proxy.EndSession(syncGuid, isRollback, isRestart);
				// The channel is closed only after a successful EndSession; on failure the catch
				// aborts it instead.
				_channel.Close();
			}
			catch (Exception)
			{
				if (_channel != null)
					_channel.Abort();
				wrapper.ReleaseFactory();
				throw;
			}
		}

		public System.DateTime GetLastCreateRecordDate()
		{
			// Uses the wrapper directly and does not depend on any session state.
			return wrapper.Execute((proxy) => proxy.GetLastCreateRecordDate());
		}

		public List<MarshalSyncCommand> GetSyncRecords(DateTime minSyncDate)
		{
			return wrapper.Execute((proxy) => proxy.GetSyncRecords(minSyncDate));
		}
	}
}
