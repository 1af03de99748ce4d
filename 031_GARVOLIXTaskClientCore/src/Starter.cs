namespace GARVOLIX.TaskClient.Core
{
	using GARVOLIX.MarshalObjects.Tasks;
	using GARVOLIX.MarshalObjects.Tasks.Events;
	using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
	using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
	using GARVOLIX.Task.Core.Wcf;
	using GARVOLIX.TaskClient.Core.Tasks;
	using GARVOLIX.TaskClient.Core.Tasks.Messages;
	using GARVOLIX.TaskClient.Core.Wcf;
	using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;

	/// <summary>
	/// Start of a client process (operator, player, web settings): fills the task handler, event
	/// type and message handler holders, then starts the client task dispatcher, which starts the
	/// task status caches and the poll of the servers. Derived starters add their own
	/// registrations on top of these.
	/// </summary>
	public class Starter
	{
		#region Methods

		#region Public

		public virtual void Start(string[] args)
		{
			// The client's settings, from the config file the program's App has set.
			new ClientParameters().InitializeFromConfigFile();
			// Calls to the servers carry the caller's context in the "Context" header.
			CustomRequestInstance.Instance = new CustomRequest();

			RegisterTaskHandlers();
			RegisterEventTypes();
			RegisterMessageHandlers();

			var dispatcher = new ClientTaskDispatcher();
			TaskDispatcher.Instance = dispatcher;
			dispatcher.Start();
		}

		#endregion Public

		#region Protected

		/// <summary>
		/// The core layer runs no task of its own on the client; derived starters register the
		/// handlers of their tasks.
		/// </summary>
		protected virtual void RegisterTaskHandlers()
		{
		}

		/// <summary>
		/// Event types the servers send to clients, keyed by the id each event is written with.
		/// </summary>
		protected virtual void RegisterEventTypes()
		{
			EventTypeHolder.Instance.RegisterEventType(NodeStateChanged.ID, typeof(NodeStateChanged));
			EventTypeHolder.Instance.RegisterEventType("PerimeterDeviceAdd", typeof(PerimeterDeviceAdd));
			EventTypeHolder.Instance.RegisterEventType("PerimeterDeviceNotAdd", typeof(PerimeterDeviceNotAdd));
			EventTypeHolder.Instance.RegisterEventType("PerimeterChannelChanged", typeof(PerimeterChannelChanged));
			EventTypeHolder.Instance.RegisterEventType("PerimeterChanged", typeof(PerimeterChanged));
			EventTypeHolder.Instance.RegisterEventType("PerimeterChannelEvent", typeof(PerimeterChannelEvent));
			EventTypeHolder.Instance.RegisterEventType("PerimeterDeviceStatusChanged", typeof(PerimeterDeviceStatusChanged));
			EventTypeHolder.Instance.RegisterEventType("PerimeterStreamStatusChanged", typeof(PerimeterStreamStatusChanged));
			EventTypeHolder.Instance.RegisterEventType("UserChanged", typeof(UserChanged));
			EventTypeHolder.Instance.RegisterEventType("RoleChanged", typeof(RoleChanged));
			EventTypeHolder.Instance.RegisterEventType("SessionLog", typeof(SessionLog));
			EventTypeHolder.Instance.RegisterEventType("AlarmEvent", typeof(AlarmEvent));
			EventTypeHolder.Instance.RegisterEventType("PresetTransferEvent", typeof(PresetTransferEvent));
			EventTypeHolder.Instance.RegisterEventType("SurveillanceChanged", typeof(SurveillanceChanged));
			EventTypeHolder.Instance.RegisterEventType("OpenWindowEvent", typeof(OpenWindowEvent));
			EventTypeHolder.Instance.RegisterEventType("ChannelRecordEvent", typeof(ChannelRecordEvent));
			EventTypeHolder.Instance.RegisterEventType("ScheduleChanged", typeof(ScheduleChanged));
			EventTypeHolder.Instance.RegisterEventType("ConfigWindowEvent", typeof(ConfigWindowEvent));
			EventTypeHolder.Instance.RegisterEventType("ArchiveSettingsChanged", typeof(ArchiveSettingsChanged));
		}

		/// <summary>
		/// Handlers of the two messages every poll of a server carries: task statuses and events.
		/// </summary>
		protected virtual void RegisterMessageHandlers()
		{
			MessageDispatcher.Instance.Handlers.RegisterHandler(TrackTasksMessage.ID, new TrackTasksMessageHandler());
			MessageDispatcher.Instance.Handlers.RegisterHandler(GetEventsMessage.ID, new GetEventsMessageHandler());
		}

		#endregion Protected

		#endregion Methods
	}
}
