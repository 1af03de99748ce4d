/*
 * Boots, wires and shuts down the main task server node on top of MainServerStarter. Start reads
 * node parameters, registers a Ninject kernel as the container and publishes one instance through
 * Core.Starter. OnStart then sets an admin call context, prepares configuration, database and
 * export folder, and hands over to the base start sequence; the protected overrides here are the
 * hooks that sequence calls to register task, message and streaming handlers, open WCF endpoints
 * and initialise network servers. The rest of startup is gated on synchronization: when sync is
 * enabled, perimeter loading, facade registration, satellites and OnServerStarted wait for the
 * sync manager's first-synchronization event, and otherwise they run at once. OnServerStarted
 * brings up archive, log cleaning, alarms and an optional integration assembly, and
 * OnServerStopped disposes services in a fixed order.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Ninject;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Exceptions;
using GARVOLIX.PluginCore;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Core.DataStreaming;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.ServerParams;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Starters.MainServer;
using GARVOLIX.TaskServer.DataStreaming.Handlers;
using GARVOLIX.TaskServer.Handlers.Config;
using GARVOLIX.TaskServer.Handlers.Device;
using GARVOLIX.TaskServer.Handlers.Export;
using GARVOLIX.TaskServer.Handlers.Nodes.All;
using GARVOLIX.TaskServer.Handlers.Nodes.Recording;
using GARVOLIX.TaskServer.Handlers.Nodes.Retranslator;
using GARVOLIX.TaskServer.Handlers.Recording;
using GARVOLIX.TaskServer.Handlers.Retranslator;
using GARVOLIX.TaskServer.Handlers.Synchronization;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Messages.Nodes.ClientServer;
using GARVOLIX.TaskServer.Messages.Nodes.Satellite.ArchiveCleaners;
using GARVOLIX.TaskServer.Messages.Nodes.Satellite.TrackDynamicThreads;
using GARVOLIX.TaskServer.Messages.Nodes.Servers.Sync;
using GARVOLIX.TaskServer.Retranslator;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.TaskServer.TaskServerFacade.Alarm;
using GARVOLIX.TaskServer.TaskServerFacade.ArchiveEvents;
using GARVOLIX.TaskServer.TaskServerFacade.ArchiveSystemSettings;
using GARVOLIX.TaskServer.TaskServerFacade.ApplicationSetting;
using GARVOLIX.TaskServer.TaskServerFacade.AlarmServices;
using GARVOLIX.TaskServer.TaskServerFacade.Configs;
using GARVOLIX.TaskServer.TaskServerFacade.ConfigWindows;
using GARVOLIX.TaskServer.TaskServerFacade.ConfigClient;
using GARVOLIX.TaskServer.TaskServerFacade.Devices;
using GARVOLIX.TaskServer.TaskServerFacade.Devices.GroupConfig;
using GARVOLIX.TaskServer.TaskServerFacade.Ptz;
using GARVOLIX.TaskServer.TaskServerFacade.RecordFiles;
using GARVOLIX.TaskServer.TaskServerFacade.Retranslator;
using GARVOLIX.TaskServer.TaskServerFacade.Schedules;
using GARVOLIX.TaskServer.TaskServerFacade.Security;
using GARVOLIX.TaskServer.TaskServerFacade.ServerBrowserDialog;
using GARVOLIX.TaskServer.TaskServerFacade.Surveillance;
using GARVOLIX.TaskServer.TaskServerFacade.Synchronization;
using GARVOLIX.TaskServer.TaskServerFacade.StreamsSettings;
using GARVOLIX.TaskServer.TaskServerFacade.SystemLogs;
using GARVOLIX.TaskServer.TaskServerFacade.SystemMaintenance;
using GARVOLIX.TaskServer.TaskServerFacade.Sync;
using GARVOLIX.TaskServer.Wcf.Contracts;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Starters.MainNode
{
	/// <summary>
	///   The main server application launcher.
	/// </summary>
	public class ServerAppStarter : MainServerStarter
	{
		/// <summary>
		///   Запуск сервера
		/// </summary>
		public static void Start(string[] args)
		{
			// Node parameters are read before anything else because the overrides below consult
			// ServerNodeParameters.Instance for the current server, the sync flag and the default
			// server IP.
			ServerParamImp.ReadConfiguration(ServerNodeParameters.Instance);
			// Every IoCServiceServer.Instance.Get call in this class resolves through the kernel
			// registered here, so this line must run before any of them.
			IoCServiceServer.Instance.Register(new StandardKernel(), true);

			var serverAppStarter = new ServerAppStarter();
			// Publishing the instance through Core.Starter.Instance is what lets the static Stop
			// method reach this object later.
			Core.Starter.Instance = serverAppStarter;
			// The repository is resolved from the container and passed down;
			// SyncManagerOnFirstSynchronization resolves it again itself rather than keeping this
			// reference.
			Core.Starter.Instance.OnStart(args,
			                              IoCServiceServer.Instance.Get<IExecutedTaskRepository>());
		}

		/// <summary>
		///   Старт сервера
		/// </summary>
		public override void OnStart(string[] args, IExecutedTaskRepository executedTaskRepository)
		{
			// The first admin returned by the user service becomes the identity for startup work,
			// and its login fills both user fields of the call context data.
			MarshalUser sendUser = IoCServiceServer.Instance.Get<IUserImp>().GetFirstAdmin();
			var eventData = new CallContextData(Environment.MachineName, sendUser.Login, sendUser.Login);

			// Stored in the remoting call context under the key "CallContextData", so later code
			// on this call that reads that key sees this machine name and the admin login as the
			// caller.
			System.Runtime.Remoting.Messaging.CallContext.SetData("CallContextData", eventData);
			// Registering the configuration from the command-line arguments comes before
			// ClearDbIfRequired, whose check depends on whether this server is present in the
			// configuration.
			IoCServiceServer.Instance.Get<IConfigSystemImp>().RegisterConfigurationIfNotExist(args);

			// Вызов зачистки базы при определённом аргументе командной строки
			ClearDbIfRequired();
			// The export temporary directory is cleared on every start, before base.OnStart runs.
			IoCServiceServer.Instance.Get<IExportCleaningHelper>().CleanTemporaryDirectory();

			// Запускаем серверные операции
			base.OnStart(args, executedTaskRepository);
		}

		/// <summary>
		///   Событие инициализации сервера.
		///   Запуск менеджеров архива, очистки журнала и сервиса тревог.
		/// </summary>
		protected override void OnServerStarted()
		{
			// The base starter's own start work runs first, so it is in place before the archive,
			// log and alarm services below start.
			base.OnServerStarted();

			// All five services are resolved before any of them is started.
			IArchiveSettingsManager archiveSettingsManager = IoCServiceServer.Instance.Get<IArchiveSettingsManager>();
			IArchiveManager archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
			ISystemLogImp systemLogService = IoCServiceServer.Instance.Get<ISystemLogImp>();
			SystemLogCleaner systemLogCleaner = IoCServiceServer.Instance.Get<SystemLogCleaner>();
			IAlarmService alarmService = IoCServiceServer.Instance.Get<IAlarmService>();

			// The system-start record is written before the archive is touched, so it is logged
			// even if one of the archive steps below throws.
			systemLogService.AddLogRecord(DateTime.Now, MarshalObjects.Marshal.SystemLogs.SystemLogEventTypes.SystemStart,
			                              ContextDataHelper.GetClientLogin());

			// The archive manager is driven in a fixed order: Restore with the current time, then
			// Initialization, then the periodic ring-cleanup start.
			archiveManager.Restore(DateTime.Now);
			archiveManager.Initialization();
			// Периодическая зачистка событий, файлы которых удалены кольцевой перезаписью.
			archiveManager.StartCleanEventRemovedByRing();

			// Без архивной папки по умолчанию она создаётся на диске с наибольшим свободным местом.
			IoCServiceServer.Instance.Get<BusinessLogic.Util.IDefaultFolderManager>().Initialization();

			// Availability errors are processed only when at least one record folder is
			// unavailable; the check runs after the default folder manager has been initialised.
			if (!archiveSettingsManager.AreAllRecordFoldersAvailable())
			{
				archiveSettingsManager.ProcessRecordFoldersAvailabilityErrors();
			}

			// Manager handlers, the archive scheduler and the log cleaner are started only after
			// the record folders have been checked.
			archiveSettingsManager.AddManagerHandlers();
			IoCServiceServer.Instance.Get<IArchiveScheduler>().Initialization();
			systemLogCleaner.Start();

			// Alarm events are subscribed after the archive and log services are already running.
			alarmService.SubscribeToAlarmServiceEvents();

			// Integration starts last; an exception from it propagates out of OnServerStarted
			// after every other service here has already started.
			StartIntegration();
		}

		/// <summary>
		///   Запуск сервисов интеграции (TCP/HTTP из настроек сервера). Сборка GARVOLIX.Integration
		///   ссылается на эту сборку, поэтому её Starter загружается по имени из папки программы.
		/// </summary>
		private static void StartIntegration()
		{
			// The assembly is looked up in the application base directory, independent of the
			// current working directory.
			var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GARVOLIX.Integration.dll");
			// A missing assembly is not treated as an error: the full path is logged and the
			// method returns, leaving the server running without integration services.
			if (!System.IO.File.Exists(path))
			{
				Logger.Write(string.Format("{0} not found: the integration services are not started", path));
				return;
			}

			// GetType is called with throwOnError set to true, so an assembly that lacks
			// GARVOLIX.Integration.Starter throws instead of returning null.
			var starterType = System.Reflection.Assembly.LoadFrom(path).GetType("GARVOLIX.Integration.Starter", true);
			// The Starter is created through its public parameterless constructor and its public
			// instance Start is called with no arguments; an exception thrown inside Start
			// surfaces wrapped in TargetInvocationException.
			starterType.GetMethod("Start").Invoke(Activator.CreateInstance(starterType), null);
		}

		/// <summary>
		///   Событие деинициализации сервера.
		///   Остановка планировщиков и диспетчеров.
		/// </summary>
		protected override void OnServerStopped()
		{
			try
			{
				// Base shutdown runs first, followed by the sync manager, retranslator, alarms, scheduler and
				// archive manager. The "ServerStopped" record is written after these and before
				// the log queue manager is disposed, so it can still be queued.
				base.OnServerStopped();

				// Останавливаем менеджер синхронизации
				IoCServiceServer.Instance.Get<IAutoSyncManager>().Stop();

				// Останавливаем ретранслятор
				IoCServiceServer.Instance.Get<IRetranslatorService>().Dispose();

				// Останавливаем диспетчер событий
				IoCServiceServer.Instance.Get<IAlarmService>().Dispose();

				// Останавливаем планировщик
				IoCServiceServer.Instance.Get<IArchiveScheduler>().Dispose();

				// Останавливаем менеджер
				IoCServiceServer.Instance.Get<IArchiveManager>().Dispose();

				// Logging
				IoCServiceServer.Instance.Get<ISystemLogImp>().AddLogRecord(DateTime.Now,
				                                                            MarshalObjects.Marshal.SystemLogs.
				                                                            SystemLogEventTypes.
				                                                            SystemExit, ContextDataHelper.GetClientLogin());

				// Остановка сервиса очистки очереди
				IoCServiceServer.Instance.Get<ILogQueueManagment>().Dispose();
			}
			catch (Exception e)
			{
				// Message and stack trace are written as two separate error entries before the
				// exception is rethrown.
				Logger.Error(e.Message);
				Logger.Error(e.StackTrace);
				// throw; keeps the original stack trace, and because the whole sequence shares one
				// try block, a failure in any step skips every later step, including the
				// SystemExit record and disposal of the log queue manager.
				throw;
			}
		}

		/// <summary>
		///   Метод для остановки сервера по внешнему запросу
		/// </summary>
		public static void Stop()
		{
			// Nothing happens when no starter has been registered, for example when Start never
			// ran.
			if (Core.Starter.Instance != null)
				Starter.Instance.OnStop();
		}

		/// <summary>
		///   Инициализация сетевых серверОв.
		/// </summary>
		protected override void InitializeNetworkServers(IExecutedTaskRepository executedTaskRepository)
		{
			Logger.Write(Resource.ServerAppStarter_LoadingServersFromConfiguration);

			// A new EventHolder replaces any previous instance before the task dispatcher and
			// configuration are set up.
			EventHolder.Instance = new EventHolder();
			// The task dispatcher is initialised here and again in
			// SyncManagerOnFirstSynchronization, after the perimeter has been loaded.
			InitializeTaskDispatcher(executedTaskRepository);
			// The system configuration is loaded before the satellite IP check and the sync
			// registration that follow.
			IoCServiceServer.Instance.Get<IConfigSystemImp>().LoadConfiguration();
			UpdateConfigureServers();
			// This ends in RegisterSyncManager, which decides whether the rest of startup waits
			// for the first synchronization or runs at once.
			InitializationFinishServers(executedTaskRepository);
		}

		/// <summary>
		///   Инициализация последующих сетевых серверов.
		/// </summary>
		protected override void InitializationFinishServers(IExecutedTaskRepository executedTaskRepository)
		{
			// Sync manager registration is the only step taken here.
			RegisterSyncManager();
		}

		/// <summary>
		///   Обновление конфигурации серверов
		/// </summary>
		protected override void UpdateConfigureServers()
		{
			ServerHolder serverHolder = ServerHolder.Instance;
			// Discovery is triggered only when some satellite other than the current server still
			// carries the default server IP. Example: current server S1 and satellite S2 both at
			// DefaultIpServer, so S2 matches and discovery starts; if only S1 has that IP, the
			// ServerId filter excludes it and nothing happens.
			if (serverHolder.GetAllSatellites().Values.Where(s => s.ServerId != ServerNodeParameters.Instance.CurrentServer.ServerId).Any(
				sm => sm.IP.Equals(ServerNodeParameters.Instance.DefaultIpServer)))
			{
				IServerDiscoveryBase serverDiscovery = IoCServiceServer.Instance.Get<IServerDiscoveryBase>();
				// The handler is attached before Find is called, and it detaches itself when it
				// runs.
				serverDiscovery.OnComplete += serverDiscovery_OnComplete;
				serverDiscovery.Find(10000);
			}
		}

		/// <summary>
		/// Refreshes known servers from the discovery result: each found server whose id is already
		/// in the holder has its entry replaced by one carrying the discovered remote address and
		/// marked active, and ids not already held are ignored.
		/// </summary>
		private void serverDiscovery_OnComplete(object sender, ServerFindCompleteEventArgs e)
		{
			ServerHolder serverHolder = ServerHolder.Instance;
			// The sender is type-checked before unsubscribing, so a sender that is not an
			// IServerDiscoveryBase leaves the subscription in place.
			var serverDiscovery = sender as IServerDiscoveryBase;
			if (serverDiscovery != null)
				serverDiscovery.OnComplete -= serverDiscovery_OnComplete;
			foreach (DiscoveryServerFind discoveryServerFind in e.Servers)
			{
				var sm = new ServerMetadata(discoveryServerFind.RemoteAddress, discoveryServerFind.NetworkContext.ServerId)
				         	{IsActive = true};
				// The match is by ServerId across GetAll, not only across satellites. Example:
				// discovery reports id X at a new address and X is held, so X is removed and
				// registered again with that address; id Y is not held, so it is skipped.
				if (serverHolder.GetAll().Any(s => s.ServerId.Equals(sm.ServerId)))
				{
					// Removing first means RegisterOrUpdate receives an id that is no longer held,
					// so the new metadata takes the place of the old entry.
					serverHolder.Remove(sm.ServerId);
					serverHolder.RegisterOrUpdate(sm);
				}
			}
		}

		/// <summary>
		///   Проверяет необходимость зачистки базы данных.
		/// </summary>
		protected override void ClearDbIfRequired()
		{
			// Called from OnStart right after configuration registration and before base.OnStart,
			// so any clearing happens before servers are brought up.
			IoCServiceServer.Instance.Get<ICleanConfigurationServiceImp>().CleanDbIfServerIsNotInConfiguration();
		}

		/// <summary>
		///   Запускает менеджер синхронизации.
		/// </summary>
		protected override void RegisterSyncManager()
		{
			Logger.Write(Resource.ServerAppStarter_StartSynchronizationManager);
			// The sync manager is resolved even when sync is disabled; OnServerStopped also
			// resolves and stops it unconditionally.
			IAutoSyncManager syncManager = IoCServiceServer.Instance.Get<IAutoSyncManager>();
			// With sync enabled, the rest of startup waits for the first-synchronization event;
			// subscribing before Start means an event raised during Start still reaches the
			// handler.
			if (ServerNodeParameters.Instance.IsEnableSync)
			{
				syncManager.OnFirstSynchronization += SyncManager_OnFirstSynchronization;
				syncManager.Start();
			}
			else
			{
				// Without sync, the same completion steps run immediately on the current thread.
				SyncManagerOnFirstSynchronization();
			}
		}

		/// <summary>
		/// Adapts the event signature to the parameterless method; sender and event args are
		/// ignored.
		/// </summary>
		private void SyncManager_OnFirstSynchronization(object sender, EventArgs e)
		{
			SyncManagerOnFirstSynchronization();
		}

		/// <summary>
		/// Completes startup in a fixed order: load the perimeter, register client facades and then
		/// server facades, initialise the task dispatcher again, bring up satellites, and finally
		/// run OnServerStarted.
		/// </summary>
		private void SyncManagerOnFirstSynchronization()
		{
			ISystemPerimeter systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
			systemPerimeter.Load();
			FillWcfServiceHolder();
			FillWcfServerServiceHolder();
			// The repository for this second dispatcher initialisation is resolved from the
			// container again rather than taken from the startup call.
			InitializeTaskDispatcher(IoCServiceServer.Instance.Get<IExecutedTaskRepository>());
			// Инициализируем спутники
			InitializeSatellites();
			// OnServerStarted is reached only through this path, so with sync enabled the archive,
			// alarms and integration start only after the first synchronization.
			OnServerStarted();
		}

		/// <summary>
		/// Registers client-facing facades in ServiceHolder.Instance as implementation type,
		/// contract, service name and buffered transfer mode; ConfigureNetworkEndpoints starts the
		/// WCF hosts from this same holder.
		/// </summary>
		private void FillWcfServiceHolder()
		{
			ServiceHolder.Instance.Add(typeof(DeviceFacade),
			                           typeof(IDeviceFacade),
			                           "DeviceFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(UserFacade),
			                           typeof(IUserFacade),
			                           "UserFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(RoleFacade),
			                           typeof(IRoleFacade),
			                           "RoleFacade", TransferMode.Buffered);
			// The registered name differs from the class name here: AuthorizationFacade is
			// registered as AuthorizationManagerFacade.
			ServiceHolder.Instance.Add(typeof(AuthorizationFacade),
			                           typeof(IAuthorizationManagerFacade),
			                           "AuthorizationManagerFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(SurvGridFacade),
			                           typeof(ISurvGridFacade),
			                           "SurvGridFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(ChannelFacade),
			                           typeof(IChannelFacade),
			                           "ChannelFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(ArchiveEventFacade),
			                           typeof(IArchiveEventFacade),
			                           "ArchiveEventFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(RecordFilesFacade),
			                           typeof(IRecordFilesFacade),
			                           "RecordFilesFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(FolderBrowserFacade),
			                           typeof(IFolderBrowserFacade),
			                           "FolderBrowserFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(ArchiveSettingsFacade),
			                           typeof(IArchiveSettingsFacade),
			                           "ArchiveSettingsFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(RecordFolderFacade),
			                           typeof(IRecordFolderFacade),
			                           "RecordFolderFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(StreamsSettingsFacade),
			                           typeof(IStreamsSettingsFacade),
			                           "StreamsSettingsFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(ScheduleFacade),
			                           typeof(IScheduleFacade),
			                           "ScheduleFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(AlarmTemplateFacade),
			                           typeof(IAlarmTemplateFacade),
			                           "AlarmTemplateFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(AlarmTemplateTriggerFacade),
			                           typeof(IAlarmTemplateTriggerFacade),
			                           "AlarmTemplateTriggerFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(AlarmRuleFacade),
			                           typeof(IAlarmRuleFacade),
			                           "AlarmRuleFacade", TransferMode.Buffered);
			// SystemLogFacade is registered under the plural name SystemLogsFacade.
			ServiceHolder.Instance.Add(typeof(SystemLogFacade),
			                           typeof(ISystemLogFacade),
			                           "SystemLogsFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(PtzFacade),
			                           typeof(IPtzFacade),
			                           "PtzFacade", TransferMode.Buffered);
			// SettingsFacade is registered under the name DeviceSettingsFacade.
			ServiceHolder.Instance.Add(typeof(SettingsFacade),
			                           typeof(ISettingsFacade),
			                           "DeviceSettingsFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(WindowPropertiesFacade),
			                           typeof(IWindowPropertiesFacade),
			                           "WindowPropertiesFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(ConfigSystemFacade),
			                           typeof(IConfigSystemFacade),
			                           "ConfigSystemFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(ConfigServerFacade),
			                           typeof(IConfigServerFacade),
			                           "ConfigServerFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(ConfigWindowFacade),
			                           typeof(IConfigWindowFacade),
			                           "ConfigWindowFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(ConfigUserWindowFacade),
			                           typeof(IConfigUserWindowFacade),
			                           "ConfigUserWindowFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(AutoLoginClientFacade),
			                           typeof(IAutoLoginClientFacade),
			                           "AutoLoginClientFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(RetranslatorFacade),
			                           typeof(IRetranslatorFacade),
			                           "RetranslatorFacade", TransferMode.Buffered);
			// The contract here is ICustomSettingFacade, singular, while the class and name are
			// plural.
			ServiceHolder.Instance.Add(typeof(CustomSettingsFacade),
			                           typeof(ICustomSettingFacade),
			                           "CustomSettingsFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof(GroupTemplatesFacade),
			                           typeof(IGroupTemplatesFacade),
			                           "GroupTemplatesFacade", TransferMode.Buffered);

			// SyncCommandFacade goes into the client set, while ServerSynchronizationFacade is
			// registered with the server facades.
			ServiceHolder.Instance.Add(typeof(SyncCommandFacade),
			                           typeof(ISyncCommandFacade),
			                           "SyncCommandFacade", TransferMode.Buffered);			    			    
		}

		/// <summary>
		/// Заполнение информации о серверных сервисах
		/// </summary>
		private void FillWcfServerServiceHolder()
		{
			// Server-to-server facades go into the same ServiceHolder.Instance; the first one is
			// named AlarmServiceExecuteFacadeServer, with a Server suffix the class name lacks.
			ServiceHolder.Instance.Add(typeof (AlarmServiceExecuteFacade),
			                           typeof (IAlarmServiceExecuteFacade),
			                           "AlarmServiceExecuteFacadeServer", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof (ServerSynchronizationFacade),
			                           typeof (IServerSynchronizationFacade),
			                           "ServerSynchronizationFacade", TransferMode.Buffered);
			ServiceHolder.Instance.Add(typeof (UnistallFromConfigFacade),
			                           typeof (IUnistallFromConfigFacade),
			                           "UnistallFromConfigFacade", TransferMode.Buffered);
		}

		/// <summary>
		///   Регистрация обработчиков задач.
		/// </summary>
		protected override void RegisterTaskHandlers()
		{
			// Base task handlers are registered before the server-specific ones below.
			base.RegisterTaskHandlers();
            
            // Регистрация задач сервера
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("ExportServerTask.Export", typeof(ExportServerTaskHandler));
			// Each task name is a string key mapped to a handler type rather than an instance; the
			// export task uses the dotted name ExportServerTask.Export, unlike the other names.
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartOnlineRetranslatorServerTask",
				typeof(StartOnlineRetranslatorTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartOnlineChangeStreamRetranslatorServerTask",
				typeof(StartOnlineChangeStreamRetranslatorTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartFileRetranslatorServerTask", typeof(StartFileRetranslatorTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartRecordRetranslatorServerTask",
				typeof(StartRecordRetranslatorTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("RetranslatorStopServerTask", typeof(StopRetranslatorTaskServerTaskHandler));
            
			// Recording start and stop, then device and channel reconnects, follow the same
			// name-to-type pattern.
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("RecordingStartServerTask", typeof(RecordingStartServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("RecordingStopServerTask", typeof(RecordingStopServerHandler));

			ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceReconnectServerTask", typeof(DeviceReconnectServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("ChannelReconnectServerTask", typeof(ChannelReconnectServerHandler));

			// Device search, add, add-one, manual add and try-define tasks each map to their own
			// handler type.
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceSearchServerTask", typeof(DeviceSearchTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddServerTask", typeof(DeviceAddTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddOneServerTask", typeof(DeviceAddOneTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceAddManualServerTask", typeof(DeviceAddManualTaskServerHandler));			
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("DeviceTryDefineServerTask", typeof(DeviceTryDefineTaskServerHandler));

			// Alarm handlers are referenced by fully qualified names from
			// BusinessLogic.AlarmServices.Handlers, and their task names do not follow the
			// ServerTask suffix used above.
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartAlarmRuleTask", typeof(GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers.StartAlarmRuleTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StopAlarmRuleTask", typeof(GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers.StopAlarmRuleTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("AlarmTemplateTask", typeof(GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers.StartAlarmTemplateTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartTriggerRecordTask", typeof(GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers.StartTriggerRecordTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartTriggerAlarmTask", typeof(GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers.StartTriggerAlarmTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartTriggerOpenWindowTask", typeof(GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers.StartTriggerOpenWindowTaskHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartTriggerPlaySoundTask", typeof(GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers.StartTriggerPlaySoundTaskHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("StartTriggerPresetTransferTask", typeof(GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers.StartTriggerPresetTransferTaskServerHandler));			

			// Configuration discovery, database clearing and synchronization tasks are mapped
			// here.
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("FindServerWithoutConfigurationTask", typeof(FindServerWithoutConfigurationTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("ClearDatabaseTask", typeof(ClearDatabaseTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("SynchronizationTask", typeof(SynchronizationTaskHandler));

			// The NodeServer task names map to the handlers from the Handlers.Nodes namespaces.
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerOnlineParametersTask", typeof(NodeServerOnlineParametersTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerStartOnlineTask", typeof(NodeServerStartOnlineTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerLocalFileTask", typeof(NodeServerLocalFileTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerDeviceRecordTask", typeof(NodeServerDeviceRecordTaskServerHandler));

			ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerStartRecordTask", typeof(NodeServerStartRecordTaskServerHandler));

			ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerChannelReconnectTask", typeof(NodeServerChannelReconnectTaskServerHandler));
			ServerTaskHandlerHolder.Instance.RegisterHandlerType("NodeServerDeviceReconnectServerTask", typeof(NodeServerDeviceReconnectServerHandler));
		}

		/// <summary>
		///   Регистрация обработчиков сообщений.
		/// </summary>
		protected override void RegisterMessageHandlers()
		{
			// Base message handlers are registered before the event types and handlers below.
			base.RegisterMessageHandlers();

			// Event names map to event types by string key, covering perimeter, user, role,
			// session, alarm, window, recording, schedule and archive settings changes.
			EventTypeHolder.Instance.RegisterEventType("PerimeterDeviceAdd", typeof (PerimeterDeviceAdd));
			EventTypeHolder.Instance.RegisterEventType("PerimeterDeviceNotAdd", typeof (PerimeterDeviceNotAdd));
			EventTypeHolder.Instance.RegisterEventType("PerimeterChannelChanged", typeof (PerimeterChannelChanged));
			EventTypeHolder.Instance.RegisterEventType("PerimeterChanged", typeof (PerimeterChanged));
			EventTypeHolder.Instance.RegisterEventType("PerimeterChannelEvent", typeof (PerimeterChannelEvent));
			EventTypeHolder.Instance.RegisterEventType("PerimeterDeviceStatusChanged", typeof (PerimeterDeviceStatusChanged));
			EventTypeHolder.Instance.RegisterEventType("PerimeterStreamStatusChanged", typeof (PerimeterStreamStatusChanged));
			EventTypeHolder.Instance.RegisterEventType("UserChanged", typeof (UserChanged));
			EventTypeHolder.Instance.RegisterEventType("RoleChanged", typeof (RoleChanged));
			EventTypeHolder.Instance.RegisterEventType("SessionLog", typeof (SessionLog));
			EventTypeHolder.Instance.RegisterEventType("AlarmEvent", typeof (AlarmEvent));
			EventTypeHolder.Instance.RegisterEventType("PresetTransferEvent", typeof (PresetTransferEvent));
			EventTypeHolder.Instance.RegisterEventType("SurveillanceChanged", typeof (SurveillanceChanged));
			EventTypeHolder.Instance.RegisterEventType("OpenWindowEvent", typeof (OpenWindowEvent));
			EventTypeHolder.Instance.RegisterEventType("ChannelRecordEvent", typeof (ChannelRecordEvent));
			EventTypeHolder.Instance.RegisterEventType("ScheduleChanged", typeof (ScheduleChanged));
			EventTypeHolder.Instance.RegisterEventType("ConfigWindowEvent", typeof(ConfigWindowEvent));
			EventTypeHolder.Instance.RegisterEventType("ArchiveSettingsChanged", typeof(ArchiveSettingsChanged));

			// Messages to client
			ClientMessageDispatcher.Instance.Handlers.RegisterHandler("TrackEventsThreadsServerNodeMessage",
			                                                          new TrackEventsThreadsSnmClientHandler());
			// Message handlers are registered as instances, so one handler object serves every
			// message with that name.
			ClientMessageDispatcher.Instance.Handlers.RegisterHandler("ArchiveCleanerFoldersServerNodeMessage",
			                                                          new ArchiveFolderCleanerSnmClientHandler());

			// Messages to serverNode
			ServerMessageDispatcher.Instance.Handlers.RegisterHandler("GetPerimeterMessage", new GetPerimeterSnmClientHandler());
			// Perimeter and recording requests arriving at this server node are handled by these
			// two handlers.
			ServerMessageDispatcher.Instance.Handlers.RegisterHandler("GetRecordingMessage", new GetRecordingSnmClientHandler());

			// The name GetSyncRecordServerRemoteMessage is registered in two dispatchers with
			// different handlers, so which handler runs depends on the dispatcher the message
			// arrives through.
			ClientRemoteMessageDispatcher.Instance.Handlers.RegisterHandler("GetSyncRecordServerRemoteMessage", 
                            new GetSyncRecordServerRemoteSnmClientHandler());
            ServerMessageDispatcher.Instance.Handlers.RegisterHandler("GetSyncRecordServerRemoteMessage", 
                            new GetSyncRecordServerRemoteHandler());
		}

		/// <summary>
		///   Регистрация потоковых обработчиков.
		/// </summary>
		protected override void RegisterStreamingHandlers()
		{
			// Регистрация потоковых обработчиков архива
			StreamingHandlerHolder.Instance.RegisterHandlerType(DataStreamType.ArchiveExport, typeof (ArchiveStreamingHandler));
			// This override does not call base, unlike the other Register overrides, so it adds
			// only two mappings: ArchiveExport to ArchiveStreamingHandler and FileStreaming to
			// FileLocalArchiveStreamingHandler.
			StreamingHandlerHolder.Instance.RegisterHandlerType(DataStreamType.FileStreaming, typeof (FileLocalArchiveStreamingHandler));
		}

		/// <summary>
		///   Конфигурирует точки входа для получения сетевых запросов.
		/// </summary>
		protected override void ConfigureNetworkEndpoints()
		{
			IConfigServerImp configServerImp = IoCServiceServer.Instance.Get<IConfigServerImp>();

			MainServerConfigurationSection serverConfig = configServerImp.GetCurrentConfiguration();
			// A missing main server configuration aborts endpoint setup with
			// BusinessLogicException before any WCF host is started.
			if (serverConfig == null)
				throw new BusinessLogicException(TaskServerResources.ServerAppStarter_SystemConfigNotExist);
			IConfigSystemImp configSystemImp = IoCServiceServer.Instance.Get<IConfigSystemImp>();

            var currentServer = ServerNodeParameters.Instance.CurrentServer;
			// The system configuration entry for this server is looked up by the current server's
			// ConfigSystemGuid.
			var systemConfigCurrentServer = configSystemImp.GetByGuid(currentServer.ConfigSystemGuid);
			
			// The version is filled from ServerVersionHelper only when it is null or empty; an
			// existing value is kept. CurrentServer is changed in place before it is passed to the
			// WCF register.
			if (string.IsNullOrEmpty(currentServer.Version))
			{
				currentServer.Version = ServerVersionHelper.GetVersion();
			}
			// Main-server services are added to ServiceHolder before the hosts start. The hosts
			// then take endpoint, throttling and binding from the same configuration, and
			// afterwards the availability dispatcher polls each server in ServerHolder by its
			// ServerId through the network object ServerNodeManager returns for it.
			MainServerWcfRegister.FillWcfServiceHolder(serverConfig, currentServer,
			                                           systemConfigCurrentServer);
			// Поднимаем WCF сервиса
			WcfStarter.StartHosts(ServiceHolder.Instance, serverConfig.ServerEndpoint, serverConfig.ServiceThrottlingBehavior,
			                      serverConfig.NetTcpBinding);
            // Процесс опрашивания серверов
			ServerAvailabilityDispatcher.Instance.Start(sm => ServerNodeManager.GetServerNetwork(sm).Poll(sm.ServerId),
			                                            ServerHolder.Instance, IoCServiceServer.Instance.Get<IUpdaterServerIp>());
		}
	}
}
