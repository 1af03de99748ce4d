/*
 * Abstract base for a satellite process that fills in the Starter startup steps with satellite
 * pieces. FillHolders registers this starter as the Satellite initializer, and Initialize sets the
 * UI culture and starts WCF hosts on the server endpoint from satellite.settings. The task
 * dispatcher is not created at startup. It is built only when the main server calls
 * Satellite.Initialize, which reaches OnInitializeByMainServer; that method copies the received
 * server parameters, stores the satellite name and starts a SatelliteTaskDispatcher. The returned
 * process id is handed back to the main server.
 */
using System;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Core.MultiBase;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Core.Satellite.Configuration;
using GARVOLIX.TaskServer.Core.Satellite.Tasks;
using GARVOLIX.TaskServer.Core.Satellite.Tasks.MessageHandlers;
using GARVOLIX.TaskServer.Core.ServerParams;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.GetEvents;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackTasks;
using GARVOLIX.TaskServer.Core.Satellite.Resources;

namespace GARVOLIX.TaskServer.Core.Satellite.Starters {
	public abstract class SatelliteStarter : Starter, ISatelliteInitializer {
		private string _satelliteName;

		protected override void FillHolders()
		{
			base.FillHolders();
			// Without this registration, a later Satellite.Initialize call would have no
			// initializer to forward to.
			Satellite.SetInitializer(this);
		}

		protected override void RegisterMessageHandlers()
		{

			// Handlers are keyed by the simple type name of each message class.
			ServerMessageDispatcher.Instance.Handlers.RegisterHandler(typeof(TrackTasksServerNodeMessage).Name, new TrackTasksSnmServerHandler());
			ServerMessageDispatcher.Instance.Handlers.RegisterHandler(typeof(GetEventsServerNodeMessage).Name, new GetEventsSnmServerHandler());
		}

		protected override void Initialize()
		{
			SetUiCulture();
			ConfigureNetworkEndpoints();

			OnServerStarted();
		}

		public virtual int OnInitializeByMainServer(SatelliteInitData satelliteInitData) {
			// The order matters: ServerNodeParameters must be filled before ServerParamImp reads
			// it, and _satelliteName must be set before InitializeTaskDispatcher passes it to the
			// SatelliteTaskDispatcher constructor.
			ServerNodeParameters.Instance.InitializeFromCommonServerParameters(satelliteInitData.ServerParameters);
			ServerParamImp.ReadFromServerNodeParams(ServerNodeParameters.Instance);
			_satelliteName = satelliteInitData.SatelliteName;

			InitializeTaskDispatcher(null);

			return OnInitializedByMainServer();
		}
		
		protected override void InitializeTaskDispatcher(IExecutedTaskRepository executedTaskRepository)
		{
			// The global adapter and EventHolder are replaced before the dispatcher starts;
			// starting the dispatcher also starts SatTaskStatusHolder with it.
			TaskDispatcherClientAdapter.Instance = new SatelliteTaskDispatcherClientAdapter();
			EventHolder.Instance = new SatEventHolder();

			var taskDispatcher = new SatelliteTaskDispatcher(_satelliteName);
			TaskDispatcher.Instance = taskDispatcher;
			taskDispatcher.Start(executedTaskRepository);
		}

		protected override void ConfigureNetworkEndpoints()
		{
			SatelliteConfigurationSection config = SatelliteConfigurationSection.GetSection() as SatelliteConfigurationSection;
			// A missing satellite.settings section stops startup here, before any WCF host is
			// created.
			if (config == null) { throw new NotImplementedException(Resource.SatelliteStarter_ServiceLaunchNotImplemented); }

			WcfRegister.FillWcfServiceHolder();

			// The holder has to be filled first, because StartHosts receives
			// ServiceHolder.Instance together with the configured server endpoint.
			WcfStarter.StartHosts(ServiceHolder.Instance, config.ServerEndpoint, null, null);
		}

		/// <summary>
		/// Called when the satellite has been initialized by the main server.
		/// This method is called by OnInitializeByMainServer() method.
		/// </summary>
		/// <returns>Current process ID.</returns>
		protected virtual int OnInitializedByMainServer()
		{
			return System.Diagnostics.Process.GetCurrentProcess().Id;
		}
	}
}
