using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.GetEvents;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackTasks;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core.Starters.MainServer
{
    /// <summary>
    /// Start of the main server. After the holders are filled (task, message and streaming
    /// handlers), Initialize brings up the network servers (task dispatcher, configuration,
    /// servers, synchronization, satellites; the program decides their order) and then opens the
    /// WCF endpoints for every service registered by then.
    /// </summary>
    public abstract class MainServerStarter : Starter
    {
        protected override void FillHolders()
        {
            base.FillHolders();
            RegisterStreamingHandlers();
        }

        protected override void Initialize()
        {
            SetUiCulture();

            Logger.Write(Resource.MainServerStarter_LoadingServersFromConfiguration);
            InitializeNetworkServers(ExecutedTaskRepository);
            Logger.Write(Resource.MainServerStarter_BootingServersConfigurationFinished);

            // Hosts are opened for what the service holder contains at this point.
            ConfigureNetworkEndpoints();
        }

        /// <summary>
        /// Satellite messages: the main server answers the clients' track-tasks and get-events
        /// messages, and asks its satellites for their tasks and events.
        /// </summary>
        protected override void RegisterMessageHandlers()
        {
            ServerMessageDispatcher.Instance.Handlers.RegisterHandler(TrackTasksMessage.ID, new TrackTasksMessageHandler());
            ServerMessageDispatcher.Instance.Handlers.RegisterHandler(GetEventsMessage.ID, new GetEventsMessageHandler());

            ClientMessageDispatcher.Instance.Handlers.RegisterHandler(TrackTasksServerNodeMessage.ID, new TrackTasksSnmClientHandler());
            ClientMessageDispatcher.Instance.Handlers.RegisterHandler(GetEventsServerNodeMessage.ID, new GetEventsSnmClientHandler());
        }

        /// <summary>
        /// Регистрация потоковых обработчиков.
        /// </summary>
        protected abstract void RegisterStreamingHandlers();

        /// <summary>
        /// Инициализация сетевых серверов.
        /// </summary>
        protected abstract void InitializeNetworkServers(IExecutedTaskRepository executedTaskRepository);

        /// <summary>
        /// Инициализация последующих сетевых серверов.
        /// </summary>
        protected abstract void InitializationFinishServers(IExecutedTaskRepository executedTaskRepository);

        /// <summary>
        /// Обновление конфигурации серверов.
        /// </summary>
        protected abstract void UpdateConfigureServers();

        /// <summary>
        /// Проверяет необходимость зачистки базы данных.
        /// </summary>
        protected abstract void ClearDbIfRequired();

        /// <summary>
        /// Запускает менеджер синхронизации.
        /// </summary>
        protected abstract void RegisterSyncManager();

        /// <summary>
        /// The main server's dispatcher sends root client tasks meant for a satellite to it. The
        /// client adapter is set before the dispatcher starts, since starting it hands the dispatcher
        /// to the adapter.
        /// </summary>
        protected override void InitializeTaskDispatcher(IExecutedTaskRepository executedTaskRepository)
        {
            Logger.Write(Resource.MainServerStarter_StartTaskManager);
            TaskDispatcherClientAdapter.Instance = new TaskDispatcherClientAdapter();

            var taskDispatcher = new MainServerTaskDispatcher(new ServerNodeResolver());
            TaskDispatcher.Instance = taskDispatcher;
            taskDispatcher.Start(executedTaskRepository);
        }

        /// <summary>
        /// Registers the satellites of the configuration, initializes them and starts polling them.
        /// </summary>
        protected void InitializeSatellites()
        {
            SatelliteDispatcher.Instance.Start();
        }

        /// <summary>
        /// Stops polling the satellites and the other servers, and the task and event holders, before
        /// the program's own services stop.
        /// </summary>
        protected override void OnServerStopped()
        {
            SatelliteDispatcher.Instance.Stop();
            ClientMessageDispatcher.Instance.Stop();
            ClientRemoteMessageDispatcher.Instance.Stop();
            TaskStatusHolder.Instance.Stop();
            if (EventHolder.Instance != null)
                EventHolder.Instance.Stop();

            base.OnServerStopped();
        }
    }
}
