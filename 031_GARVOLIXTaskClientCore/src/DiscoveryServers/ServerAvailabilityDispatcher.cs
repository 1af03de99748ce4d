/*
 * Singleton that, after Start, polls every server in the given holder on a recurrent task through
 * that server's network process. Each pass updates the server's IsActive flag and the holder's
 * active state. It enqueues a NodeStateChanged event only when a server's state actually flips.
 */
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskServer.Interface;


namespace GARVOLIX.TaskClient.Core.DiscoveryServers
{
	public class ServerAvailabilityDispatcher
	{
		private const int INTERVAL = 1000;
		private readonly RecurrentTask _availabilityServers;
		private ServerHolder _holder;

		public static readonly ServerAvailabilityDispatcher Instance = new ServerAvailabilityDispatcher();

		protected ServerAvailabilityDispatcher()
		{
			_availabilityServers = new RecurrentTask(INTERVAL, PollInternal, "availability network servers for client", false);
		}

		public void Start(ServerHolder holder)
		{
			if (_availabilityServers == null)
				return;
			// The holder must be set before the task starts, because PollInternal reads _holder on
			// every pass.
			_holder = holder;
			_availabilityServers.Start();
		}

		protected void PollInternal()
		{
			foreach (var serverMetadata in _holder.GetAll())
			{
				// The state before the poll is kept so that finally can compare against it. For
				// example, a server that was active and whose poll throws becomes inactive, and
				// one event with false is queued.
				var active = serverMetadata.IsActive;
				try
				{
					serverMetadata.IsActive = PollSatelliteInternal(serverMetadata);
					if (serverMetadata.IsActive)
						_holder.SetActive(serverMetadata.ServerId);
					else
						_holder.SetInactive(serverMetadata.ServerId);
				}
				catch
				{
					serverMetadata.IsActive = false;
					_holder.SetInactive(serverMetadata.ServerId);
				}
				finally
				{
					if (active != serverMetadata.IsActive)
					{
						EventProducer.Instance.EnqueueEvent(new NodeStateChanged(serverMetadata.ServerId, serverMetadata.IsActive));
					}
				}
			}
		}

		protected bool PollSatelliteInternal(ServerMetadata serverMetadata)
		{
			var process = ProcessManager.GetServerNetwork(serverMetadata);
			return process.Poll(serverMetadata.ServerId);
		}


	}
}
