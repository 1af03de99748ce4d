/*
 * Extends the core starter with client-specific registrations in three override hooks: task
 * handler types keyed by task name, event types keyed by class name, and message names with their
 * handler instances. Each hook calls its base version first, so these entries are added after the
 * core ones.
 */
namespace GARVOLIX.TaskClient
{
	using GARVOLIX.MarshalObjects.Tasks;
	using GARVOLIX.MarshalObjects.Tasks.Events;
	using GARVOLIX.TaskClient.Core.Tasks.Messages;
	using GARVOLIX.TaskClient.Handlers;
	using GARVOLIX.TaskClient.Handlers.Device;
	using GARVOLIX.TaskClient.Handlers.Export;
	using GARVOLIX.TaskClient.Handlers.Messages;
	using GARVOLIX.TaskClient.Tasks;
	using GARVOLIX.TaskClient.Tasks.Events;

	public class Starter : Core.Starter
	{
		#region Methods

		#region Protected

		protected override void RegisterTaskHandlers()
		{
			base.RegisterTaskHandlers();
			// Handlers are registered here by type, not by instance. The key string pairs each
			// task name with its handler class.
			TaskHandlerHolder.Instance.RegisterHandlerType("MessageBoxTask", typeof (MessageBoxTaskHandler));
			TaskHandlerHolder.Instance.RegisterHandlerType("FolderBrowserTask", typeof (FolderBrowserTaskHandler));
			TaskHandlerHolder.Instance.RegisterHandlerType("FormHandleTask", typeof (FormHandleTaskHandler));
            TaskHandlerHolder.Instance.RegisterHandlerType("ClientExportServerTask.Export", typeof(ClientExportServerTaskHandler));
		    TaskHandlerHolder.Instance.RegisterHandlerType("DeviceClientTask.AddManual", typeof(DeviceAddManualClientTaskHandler));
            TaskHandlerHolder.Instance.RegisterHandlerType("DeviceFindClientTask", typeof(DeviceSearchClientTaskHandler));
        }

        protected override void RegisterEventTypes()
        {
            base.RegisterEventTypes();
            // Using typeof(...).Name makes each key the simple class name, for example
            // "PlayerTabChanged", so the keys follow a class rename.
            EventTypeHolder.Instance.RegisterEventType(typeof(PerimeterDeviceFound).Name, typeof(PerimeterDeviceFound));
            EventTypeHolder.Instance.RegisterEventType(typeof(PerimeterDeviceFoundStop).Name, typeof(PerimeterDeviceFoundStop));
            EventTypeHolder.Instance.RegisterEventType(typeof(PlayerFilterChannel).Name, typeof (PlayerFilterChannel));
            EventTypeHolder.Instance.RegisterEventType(typeof(PlayerTabChanged).Name, typeof (PlayerTabChanged));
            EventTypeHolder.Instance.RegisterEventType(typeof(OpenSettingsWindowEvent).Name, typeof(OpenSettingsWindowEvent));
        }

        protected override void RegisterMessageHandlers()
        {
            base.RegisterMessageHandlers();
            // Each message name is registered with the dispatcher and is then given one handler
            // instance, created in the calls below.
            MessageDispatcher.Instance.RegisterMessage("GetPerimeterMessage");
            MessageDispatcher.Instance.RegisterMessage("GetRecordingMessage");

            MessageDispatcher.Instance.Handlers.RegisterHandler("GetPerimeterMessage",
                    new GetPerimeterMessageHandler());
            MessageDispatcher.Instance.Handlers.RegisterHandler("GetRecordingMessage",
                    new GetRecordingMessageHandler());
        }

        #endregion Protected

        #endregion Methods
    }
}
