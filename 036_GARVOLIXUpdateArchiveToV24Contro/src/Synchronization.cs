using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Tasks.Synchronization;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
	/// <summary>
	/// Runs the synchronization from the signed-in server to the other servers of its configuration
	/// (the server's SynchronizationTask) and tells whether every server took it. Failures go to the
	/// log, whose folder the caller names to the user.
	/// </summary>
	public class Synchronization
	{
		public bool Execute(clConfigServer server, IEnumerable<clConfigServer> servers)
		{
			var destServerIds = servers
				.Where(item => item.ServerId != server.ServerId)
				.Select(item => item.ServerId)
				.ToList();

			try
			{
				var result = SynchronizationTask.RunSync(server.ServerId, destServerIds);

				var isSuccess = true;
				foreach (var serverResult in result.SynchronizationServerResult)
				{
					if (!serverResult.IsSuccess)
					{
						Logger.Error("Synchronization from {0} to {1} ({2}) failed", server.ServerId, serverResult.DisplayName, serverResult.ServerId);
						isSuccess = false;
					}
				}

				return isSuccess;
			}
			catch (Exception e)
			{
				Logger.Error("Synchronization from {0} failed: {1}", server.ServerId, e);
				return false;
			}
		}
	}
}
