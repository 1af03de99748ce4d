/*
 * Reports auto-sync status (the last successful sync command, a count and server info) by reading
 * it from an IAutoSyncManager resolved once from IoCServiceServer when the facade is built.
 */
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.MarshalObjects.Marshal.Sync;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Utils;
namespace GARVOLIX.TaskServer.TaskServerFacade.Sync
{
	public class SyncCommandFacade : ISyncCommandFacade
	{
		private readonly IAutoSyncManager _autoSyncManager = IoCServiceServer.Instance.Get<IAutoSyncManager>();

		public MarshalSyncCommand GetLastSuccessCommand()
		{
			return _autoSyncManager.GetLastSuccessCommand();
		}

		public int GetCount()
		{
			return _autoSyncManager.GetCount();
		}

		public MarshalSyncServer GetServerInfo()
		{
			return _autoSyncManager.GetServerInfo();
		}
	}
}
