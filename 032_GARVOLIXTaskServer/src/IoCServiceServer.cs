/*
 * Builds one Ninject kernel that supplies the task server's services, and exposes it through a
 * single process-wide instance. The caller passes in a kernel and a flag that says whether this
 * server is the main node. Register fills the kernel once, in fixed groups: repositories,
 * validators, business logic, facades, alarm handling, synchronization, retranslation and
 * recording. Only the recording group depends on the flag. After that, Get returns instances from
 * the same kernel. Register must succeed before any Get call, because Get reads the kernel that
 * Register stored.
 */
using System;
using Ninject;
using GARVOLIX.MarshalObjects.Validator.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Validator.ConfigClient;
using GARVOLIX.MarshalObjects.Validator.ConfigWindows;
using GARVOLIX.MarshalObjects.Validator.Configs;
using GARVOLIX.MarshalObjects.Validator.Devices;
using GARVOLIX.MarshalObjects.Validator.Security;
using GARVOLIX.MarshalObjects.Validator.SurvGrid;
using GARVOLIX.MarshalObjects.Validator.SystemMaintenance;
using GARVOLIX.Repository.ArchiveSystemSettings;
using GARVOLIX.Repository.Devices;
using GARVOLIX.MarshalObjects.Validator;
using System.Security.Cryptography;
using GARVOLIX.MarshalObjects.Validator.Alarm;
using GARVOLIX.MarshalObjects.Validator.Schedule;
using GARVOLIX.Repository.Alarm.Rules;
using GARVOLIX.Repository.Alarm.Templates;
using GARVOLIX.Repository.Archive;
using GARVOLIX.Repository.AutoLoginClient;
using GARVOLIX.Repository.ConfigWindows;
using GARVOLIX.Repository.Configs;
using GARVOLIX.Repository.Schedules;
using GARVOLIX.Repository.Security;
using GARVOLIX.Repository.Sync;
using GARVOLIX.Repository.SystemLogs;
using GARVOLIX.Repository.SystemMaintenance;
using GARVOLIX.Repository.Authentication;
using GARVOLIX.Repository.Settings;
using GARVOLIX.Repository.StreamsSettings;
using GARVOLIX.Repository.Surveillance;
using GARVOLIX.Repository.Utils;
using GARVOLIX.Repository.Interfaces.Alarm;
using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
using GARVOLIX.Repository.Interfaces.Authentication;
using GARVOLIX.Repository.Interfaces.AutoLoginClient;
using GARVOLIX.Repository.Interfaces.ConfigWindows;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.Repository.Interfaces.Devices;
using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
using GARVOLIX.Repository.Interfaces.Schedules;
using GARVOLIX.Repository.Interfaces.Security;
using GARVOLIX.Repository.Interfaces.Settings;
using GARVOLIX.Repository.Interfaces.StreamsSettings;
using GARVOLIX.Repository.Interfaces.Surveillance;
using GARVOLIX.Repository.Interfaces.Sync;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemMaintenance;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.TaskServer.ArchiveService.Cleaner;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Holders;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.MainNode;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.SatelliteNode;
using GARVOLIX.TaskServer.ArchiveService.Manager;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Holders;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions;
using GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveEvents;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveEvents.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService;
using GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ConfigClient;
using GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows;
using GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Configs;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.RecordFiles.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Schedules;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog;
using GARVOLIX.TaskServer.BusinessLogic.ServerBrowserDialog.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Surveillance.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Auto;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Auto.Storage;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.LogQueues.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance;
using GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Util;
using GARVOLIX.TaskServer.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Core.Sync.Storage;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.DataCaching;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Retranslator;
using GARVOLIX.TaskServer.Retranslator.Factory.LocalFile;
using GARVOLIX.TaskServer.Retranslator.Factory.Online;
using GARVOLIX.TaskServer.Retranslator.Listeners.Udp.Helpers;
using GARVOLIX.TaskServer.Schedulers.Archive;
using GARVOLIX.TaskServer.Schedulers.Archive.Interfaces;
using GARVOLIX.TaskServer.Schedulers.Base;
using GARVOLIX.TaskServer.TaskServerFacade.AlarmServices;
using GARVOLIX.TaskServer.TaskServerFacade.Alarm;
using GARVOLIX.TaskServer.TaskServerFacade.ApplicationSetting;
using GARVOLIX.TaskServer.TaskServerFacade.ArchiveEvents;
using GARVOLIX.TaskServer.TaskServerFacade.ArchiveSystemSettings;
using GARVOLIX.TaskServer.TaskServerFacade.ConfigClient;
using GARVOLIX.TaskServer.TaskServerFacade.ConfigWindows;
using GARVOLIX.TaskServer.TaskServerFacade.Configs;
using GARVOLIX.TaskServer.TaskServerFacade.Devices;
using GARVOLIX.TaskServer.TaskServerFacade.Devices.GroupConfig;
using GARVOLIX.TaskServer.TaskServerFacade.Ptz;
using GARVOLIX.TaskServer.TaskServerFacade.RecordFiles;
using GARVOLIX.TaskServer.TaskServerFacade.Schedules;
using GARVOLIX.TaskServer.TaskServerFacade.Security;
using GARVOLIX.TaskServer.TaskServerFacade.ServerBrowserDialog;
using GARVOLIX.TaskServer.TaskServerFacade.StreamsSettings;
using GARVOLIX.TaskServer.TaskServerFacade.Surveillance;
using GARVOLIX.TaskServer.TaskServerFacade.SystemLogs;
using GARVOLIX.TaskServer.TaskServerFacade.SystemMaintenance;
using GARVOLIX.TaskServer.Wcf.Contracts;
using GARVOLIX.TaskServer.BusinessLogic.Devices;
using GARVOLIX.TaskServer.BusinessLogic.Ptz;
using GARVOLIX.TaskServer.BusinessLogic.Ptz.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.RecordFiles;
using GARVOLIX.TaskServer.BusinessLogic.Surveillance;
using GARVOLIX.TaskServer.BusinessLogic.Security;
using GARVOLIX.TaskServer.BusinessLogic.ApplicationSetting;
using GARVOLIX.TaskServer.BusinessLogic.ApplicationSetting.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules.Windows;

namespace GARVOLIX.TaskServer
{
    /// <summary>
    /// Wraps the kernel so that code outside the composition root asks for services through
    /// Instance.Get instead of holding the kernel itself. Each binding is made without a scope
    /// unless InSingletonScope is named. In Ninject that means every request builds a new object.
    /// Bindings marked InSingletonScope return one object for the life of the kernel, and every
    /// consumer shares it.
    /// </summary>
    public class IoCServiceServer
    {
        /// <summary>
        /// Created when the class is initialised, and the only instance there is, because the
        /// constructor is private. Its _container stays null until Register runs.
        /// </summary>
        public static readonly IoCServiceServer Instance = new IoCServiceServer();

        /// <summary>
        /// Set once by Register and never replaced. Both Get overloads read it without a null
        /// check, so it must already hold the kernel when they are called.
        /// </summary>
        private IKernel _container;

        /// <summary>
        /// Private, so that Instance is the only object and all callers share one kernel reference.
        /// </summary>
        private IoCServiceServer( )
        {
        }

        /// <summary>
        /// Runs once per process. It records the kernel, adds every binding, and takes isMainNode
        /// only to choose the archive cleaner and recording queue types in RegisterRecording. A
        /// second call with any kernel throws before it binds anything.
        /// </summary>
        public void Register(IKernel container, bool isMainNode)
        {
            // A non-null field means registration has already happened. Binding the same
            // interfaces again would leave Ninject with several bindings for one request, so a
            // repeat call is refused here.
            if (this._container != null)
            {
                throw new ArgumentException(TaskServerResources.ContainerRegistered);
            }

            // The kernel is stored before any Bind call. If a later registration step throws, the
            // field still holds the kernel and the guard above rejects any retry. Get would then
            // use a kernel with only part of its bindings.
            this._container = container;
            // Made outside the grouped helpers and without a scope, so every request for
            // IVendorFactory receives a new VendorFactory.
            container.Bind<IVendorFactory>().To<VendorFactory>();

            // Ninject resolves dependencies only when Get is called, not when Bind is called. The
            // order of these calls therefore does not decide which implementation a constructor
            // receives. What matters is that each interface is bound exactly once across all of
            // them.
            RegisterRepository(container);
            RegisterValidate(container);
            RegisterBusinessLogicIoc(container);
            RegisterImp(container);
            RegisterFacade(container);
            RegisterTaskServerFacade(container);
            RegisterAlarmService(container);
            RegisterSynchronization(container);
            RegisterRetranslator(container);
            // Runs last and is the only step that depends on isMainNode. Main and satellite nodes
            // end up with different cleaner and queue classes behind the same interfaces.
            RegisterRecording(container, isMainNode);
        }

        /// <summary>
        /// The constraint limits TClass to reference types. The request goes straight to the
        /// kernel.
        /// </summary>
        public TClass Get<TClass>( ) where TClass : class
        {
            // Ninject's Get throws an activation exception when TClass has no usable binding or
            // one of its dependencies cannot be built. Callers of this overload therefore get an
            // instance or an exception, never null.
            return this._container.Get<TClass>( );
        }

        /// <summary>
        /// Lookup by runtime type, for callers that know the type only as a Type value.
        /// </summary>
        public object Get(Type typeName)
        {
            // TryGet returns null instead of throwing when the type cannot be resolved. Callers of
            // this overload must check for null, unlike callers of the generic Get.
            return this._container.TryGet(typeName);
        }

        /// <summary>
        ///     Регистрация репозиториев
        /// </summary>
        /// <param name="container">контейнер</param>
        private static void RegisterRepository(IKernel container)
        {
            // All repositories are bound without a scope. Each service that takes a repository in
            // its constructor receives its own new repository object, and no repository state is
            // shared through the container.
            container.Bind<IRepositoryManager>( ).To<RepositoryManager>( );
            container.Bind<IChannelRepository>( ).To<ChannelRepository>( );
            container.Bind<ISnapshotSettingsRepository>( ).To<SnapshotSettingsRepository>( );
            // The implementation is named with its full namespace so that this exact class is
            // bound. A type with the same short name could otherwise be reached through the
            // imported namespaces.
            container.Bind<IAlarmWindowSettingsRepository>( ).To<GARVOLIX.Repository.Alarm.Rules.AlarmWindowSettingsRepository>( );
            container.Bind<IChannelRecordSettingsRepository>( ).To<ChannelRecordSettingsRepository>( );
            container.Bind<IChannelPreRecordSettingsRepository>( ).To<ChannelPreRecordSettingsRepository>( );
            container.Bind<IDeviceRepository>( ).To<DeviceRepository>( );
            container.Bind<IRtspRepository>( ).To<RtspRepository>( );
            container.Bind<IOnvifRepository>( ).To<OnvifRepository>( );
            container.Bind<IUserHistoryRepository>( ).To<UserHistoryRepository>( );
            // Sits beside the user, role and security-object repositories. Together they give the
            // security business logic its data access, each as a separate transient object.
            container.Bind<IPasswordsForAuthenticationRepository>( ).To<PasswordsForAuthenticationRepository>( );
            container.Bind<IUserRepository>( ).To<UserRepository>( );
            container.Bind<IRoleRepository>( ).To<RoleRepository>( );
            container.Bind<IUserRoleRepository>( ).To<UserRoleRepository>( );
            container.Bind<ISecurityObjectRepository>( ).To<SecurityObjectRepository>( );
            container.Bind<IGridSchemeRepository>( ).To<GridSchemeRepository>( );
            container.Bind<ISurveillanceCellRepository>( ).To<SurveillanceCellRepository>( );
            container.Bind<ISurvGridRepository>( ).To<SurvGridRepository>( );
            container.Bind<IRecordFolderRepository>( ).To<RecordFolderRepository>( );
            container.Bind<IArchiveSettingsRepository>( ).To<ArchiveSettingsRepository>( );
            container.Bind<IRecordFileRepository>( ).To<RecordFileRepository>( );
            container.Bind<IStreamsSettingsRepository>( ).To<StreamsSettingsRepository>( );
            container.Bind<IScheduleRepository>( ).To<ScheduleRepository>( );
            container.Bind<IScheduleIntervalRepository>( ).To<ScheduleIntervalRepository>( );
            container.Bind<IDailyScheduleRepository>( ).To<DailyScheduleRepository>( );
            container.Bind<IArchiveEventRepository>( ).To<ArchiveEventRepository>( );
            container.Bind<IHolidayDateRepository>( ).To<HolidayDateRepository>( );
            container.Bind<IAlarmRuleRepository>( ).To<AlarmRuleRepository>( );
            container.Bind<IAlarmSourceInputRepository>( ).To<AlarmSourceInputRepository>( );
            container.Bind<IAlarmSourceDetectionRepository>( ).To<AlarmSourceDetectionRepository>( );
            container.Bind<IAlarmSourceExternalRepository>( ).To<AlarmSourceExternalRepository>( );
            container.Bind<ISystemLogRepository>( ).To<SystemLogRepository>( );
            container.Bind<ISystemLogViewRepository>( ).To<SystemLogViewRepository>( );
            container.Bind<ISystemLogSettingRepository>( ).To<SystemLogSettingRepository>( );
            container.Bind<IEventGeneralTypeRepository>( ).To<EventGeneralTypeRepository>( );
            container.Bind<IEventSubtypeRepository>( ).To<EventSubtypeRepository>( );
            container.Bind<IEventConcreteTypeRepository>( ).To<EventConcreteTypeRepository>( );
            container.Bind<IWindowPropertiesRepository>( ).To<WindowPropertiesRepository>( );
            container.Bind<IServerIdentificatorSettingsRepository>( ).To<ServerIdentificatorSettingsRepository>( );
            container.Bind<IAlarmTemplateRepository>( ).To<AlarmTemplateRepository>( );
            // The trigger repositories come in pairs, one per channel and one per event, for each
            // alarm reaction type. The trigger validators and trigger Imp bindings further down
            // follow the same pairing.
            container.Bind<ITriggerAlarmChannelRepository>( ).To<TriggerAlarmChannelRepository>( );
            container.Bind<ITriggerAlarmEventRepository>( ).To<TriggerAlarmEventRepository>( );
            container.Bind<ITriggerRecordChannelRepository>( ).To<TriggerRecordChannelRepository>( );
            container.Bind<ITriggerRecordEventRepository>( ).To<TriggerRecordEventRepository>( );
            container.Bind<ITriggerOpenWindowRepository>( ).To<TriggerOpenWindowRepository>( );
            container.Bind<ITriggerPlaySoundRepository>( ).To<TriggerPlaySoundRepository>( );
            container.Bind<ITriggerPresetTransferChannelRepository>( ).To<TriggerPresetTransferChannelRepository>( );
            container.Bind<ITriggerPresetTransferEventRepository>( ).To<TriggerPresetTransferEventRepository>( );
            // The configuration repositories: client, integration, retranslator, server and
            // system. Each has a matching validator in RegisterValidate and an Imp binding in
            // RegisterImp.
            container.Bind<IConfigClientRepository>().To<ConfigClientRepository>( );
            container.Bind<IConfigIntegrationRepository>().To<IntegrationRepository>( );
            container.Bind<IConfigRetranslatorRepository>().To<RetranslatorRepository>( );
            container.Bind<IConfigServerRepository>().To<ConfigServerRepository>( );
            container.Bind<IConfigSystemRepository>().To<ConfigSystemRepository>( );
            container.Bind<IConfigWindowRepository>( ).To<ConfigWindowRepository>( );
            container.Bind<IConfigWindowMonitorRepository>( ).To<ConfigWindowMonitorRepository>( );
            container.Bind<IConfigUserWindowRepository>( ).To<ConfigUserWindowRepository>( );
            container.Bind<IAutoLoginClientRepository>().To<AutoLoginClientRepository>( );
            container.Bind<ICustomSettingsRepository>().To<CustomSettingsRepository>( );
            container.Bind<IGroupTemplateTypeRepository>().To<GARVOLIX.Repository.Devices.GroupConfig.GroupTemplateTypeRepository>( );
            container.Bind<IGroupSettingsRepository>().To<GARVOLIX.Repository.Devices.GroupConfig.GroupSettingsRepository>( );
            container.Bind<IGroupTemplatesRepository>().To<GARVOLIX.Repository.Devices.GroupConfig.GroupTemplatesRepository>( );
            container.Bind<IGroupTemplateSettingValuesRepository>().To<GARVOLIX.Repository.Devices.GroupConfig.GroupTemplateSettingValuesRepository>( );
            container.Bind<IGroupTemplateApplicationStatusRepository>().To<GARVOLIX.Repository.Devices.GroupConfig.GroupTemplateApplicationStatusRepository>( );
            // Written with a full name from the LogTasks namespace, which the file does not
            // import. It is the only binding that reaches that namespace.
            container.Bind<IExecutedTaskRepository>().To<GARVOLIX.Repository.LogTasks.ExecutedTaskRepository>( );
            // A transient repository for synchronization commands. The synchronization services
            // bound in RegisterSynchronization are also transient.
            container.Bind<ISyncCommandRepository>().To<SyncCommandRepository>( );
        }

        /// <summary>
        /// Each marshal type gets its own closed IValidator&lt;T&gt; binding. A request for
        /// IValidator&lt;T&gt; resolves to the validator for exactly that T, and a marshal type
        /// with no line here has no validator from this container.
        /// </summary>
        private void RegisterValidate(IKernel container)
        {
           
            // Security
            container.Bind<IValidator<string>>().To<PasswordValidator>( );
            // User and role marshal objects each have their own validator. The password rule is
            // registered separately as the validator for plain strings on the line above.
            container.Bind<IValidator<MarshalObjects.Marshal.Security.MarshalUser>>().To<UserValidator>();
            container.Bind<IValidator<MarshalObjects.Marshal.Security.MarshalRole>>().To<RoleValidator>();

            // Schedule
            container.Bind<IValidator<MarshalObjects.Marshal.Schedule.MarshalSchedule>>().To<ScheduleValidator>( );
            // The four schedule validators cover the schedule, daily schedule, holiday date and
            // interval shapes. These match the four schedule repositories and the four schedule
            // Imp bindings.
            container.Bind<IValidator<MarshalObjects.Marshal.Schedule.MarshalDailySchedule>>().To<DailyScheduleValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Schedule.MarshalHolidayDate>>().To<HolidayDateValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Schedule.MarshalScheduleInterval>>().To<ScheduleIntervalValidator>( );

            // Alarm
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.MarshalTemplate>>().To<TemplateValidator>( );
            // One validator per trigger marshal type. This mirrors the channel and event pairs
            // registered among the repositories.
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.Records.MarshalTriggerRecordChannel>>().To<TriggerRecordChannelValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.Records.MarshalTriggerRecordEvent>>().To<TriggerRecordEventValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.Alarms.MarshalTriggerAlarmChannel>>().To<TriggerAlarmChannelValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.Alarms.MarshalTriggerAlarmEvent>>().To<TriggerAlarmEventValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.OpenWindows.MarshalTriggerOpenWindow>>().To<TriggerOpenWindowValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.Sound.MarshalTriggerPlaySound>>().To<TriggerPlaySoundValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.PresetTransfer.MarshalTriggerPresetTransferChannel>>().To<TriggerPresetTransferChannelValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Templates.PresetTransfer.MarshalTriggerPresetTransferEvent>>().To<TriggerPresetTransferEventValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Rules.MarshalAlarmRule>>().To<AlarmRuleValidator>( );
            // Validators for the three alarm source kinds: detection, external and input. The same
            // three kinds appear as repositories, as Imp bindings and as reactions in
            // RegisterAlarmService.
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceDetection>>().To<AlarmSourceDetectionValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceExternal>>().To<AlarmSourceExternalValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput>>().To<AlarmSourceInputValidator>( );

            // Configs
            container.Bind<IValidator<MarshalObjects.Marshal.Configs.MarshalConfigClient>>().To<ConfigClientValidator>();

            // Devices
            container.Bind<IValidator<MarshalObjects.Marshal.Device.MarshalChannel>>().To<ChannelValidator>( );
            // Device and ONVIF validators sit next to the channel validator above. No RTSP
            // validator is bound, although an RTSP repository and an RTSP Imp are.
            container.Bind<IValidator<MarshalObjects.Marshal.Device.MarshalDevice>>().To<DeviceValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Device.MarshalOnvif>>().To<OnvifValidator>( );

            // SurvGrid
            container.Bind<IValidator<MarshalObjects.Marshal.SurveillanceGrid.MarshalSurvGrid>>().To<SurvGridValidator>( );

            // SystemMaintenance
            container.Bind<IValidator<MarshalObjects.Marshal.SystemMaintenance.MarshalWindowProperties>>().To<WindowPropertiesValidator>( );

            // System configuration
            container.Bind<IValidator<MarshalObjects.Marshal.ArchiveSystemSettings.MarshalArchiveSettings>>().To<ArchiveSettingsValidator>();
            // Record folder and streams settings validators sit in the system configuration group
            // together with the archive settings validator above them.
            container.Bind<IValidator<MarshalObjects.Marshal.ArchiveSystemSettings.MarshalRecordFolder>>().To<RecordFolderValidator>();
            container.Bind<IValidator<MarshalObjects.Marshal.ArchiveSystemSettings.MarshalStreamsSettings>>().To<StreamsSettingsValidator>();
            // The configuration validators for integration, retranslator, server and system are
            // bound here. The client configuration validator is bound separately, under the
            // Configs heading.
            container.Bind<IValidator<MarshalObjects.Marshal.Configs.MarshalConfigIntegration>>().To<IntegrationConfigValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Configs.MarshalConfigRetranslator>>().To<RetranslatorConfigValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Configs.MarshalConfigServer>>().To<ServerConfigValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Configs.MarshalConfigSystem>>().To<SystemConfigValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.ConfigWindows.MarshalConfigWindow>>().To<ConfigWindowValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.ConfigWindows.MarshalConfigWindowMonitor>>().To<ConfigWindowMonitorValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.ConfigWindows.MarshalConfigUserWindow>>().To<ConfigUserWindowValidator>( );
            // Validates the auto-login client marshal type from the ConfigClient namespace. The
            // client configuration validator above uses the Configs namespace.
            container.Bind<IValidator<MarshalObjects.Marshal.ConfigClient.MarshalAutoLoginClient>>().To<AutoLoginClientValidator>();
            container.Bind<IValidator<MarshalObjects.Marshal.Configs.MarshalCustomSetting>>().To<CustomSettingValidator>( );
            // The group-configuration validators are written with full names so that the
            // Devices.GroupConfig validators are the ones bound.
            container.Bind<IValidator<MarshalObjects.Marshal.Device.GroupConfig.MarshalGroupTemplateType>>().To<GARVOLIX.MarshalObjects.Validator.Devices.GroupConfig.GroupTemplateTypeValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Device.GroupConfig.MarshalGroupTemplate>>().To<GARVOLIX.MarshalObjects.Validator.Devices.GroupConfig.GroupTemplateValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Device.GroupConfig.MarshalSetting>>().To<GARVOLIX.MarshalObjects.Validator.Devices.GroupConfig.GroupSettingValidator>( );
            container.Bind<IValidator<MarshalObjects.Marshal.Device.GroupConfig.MarshalSettingValue>>().To<GARVOLIX.MarshalObjects.Validator.Devices.GroupConfig.GroupSettingValueValidator>( );
        }

        /// <summary>
        /// Called only from RegisterBusinessLogicIoc, not from Register directly, so these helpers
        /// exist only because that step runs.
        /// </summary>
        private static void RegisterHelpers(IKernel container)
        {
            // The three helpers are transient, so each consumer gets its own file-system,
            // export-cleaning and default-folder helper.
            container.Bind< IServerFileSystemHelper >( ).To<ServerFileSystemHelper>( );
            container.Bind<IExportCleaningHelper>().To<ExportCleaningHelper>();
            container.Bind<IDefaultFolderManager>().To<DefaultFolderManager>();
        }

        /// <summary>
        /// Binds the alarm service and one reaction class for each of the three alarm source kinds.
        /// </summary>
        private void RegisterAlarmService(IKernel container)
        {
            // A singleton. Every component that takes IAlarmService shares one AlarmService and
            // whatever state it keeps.
            container.Bind<IAlarmService>().To<AlarmService>().InSingletonScope( );

            // Обработчики событий генерируемых тревогой
            container.Bind<IAlarmSourceDetectionReaction>().To<AlarmSourceDetectionReaction>( );
            // Reactions are transient. Each request for a reaction gets a new object, even though
            // the service that may consume them is shared.
            container.Bind<IAlarmSourceInputReaction>().To<AlarmSourceInputReaction>( );
            container.Bind<IAlarmSourceExternalReaction>().To<AlarmSourceExternalReaction>( );
        }

        /// <summary>
        /// Binds the logging, storage and orchestration pieces of synchronization, plus the service
        /// built on top of them.
        /// </summary>
        private void RegisterSynchronization(IKernel container)
        {
            container.Bind<ISyncLogger>().To<SyncFileLogger>( );
            // Storage is the database-backed DbStorageManager. It is transient, like the logger
            // and the orchestrator.
            container.Bind<IStorageManager>( ).To<DbStorageManager>( );
            container.Bind<IOrchestratorManager>( ).To<OrchestratorManager>( );
            container.Bind<ISynchronizationService>().To<SynchronizationService>();
            // The only singleton in this group. All consumers share one AutoSyncManager, while the
            // synchronization service and its parts are created fresh on each request.
            container.Bind<IAutoSyncManager>().To<AutoSyncManager>().InSingletonScope();
        }

        /// <summary>
        /// Binds the retranslator service and four concrete streamer classes.
        /// </summary>
        private void RegisterRetranslator(IKernel container)
        {
            container.Bind<IRetranslatorService>().To<RetranslatorService>();

            // The streamers are bound to themselves, not to an interface. Code must ask for the
            // concrete class, and every request creates a new streamer. There are two kinds each
            // for local files and online channels: an RTSP one and an SDK one.
            container.Bind<LocalFileStreamerByRtsp>().ToSelf();
            container.Bind<LocalFileStreamerBySdk>().ToSelf();

            container.Bind<OnlineChannelStreamerByRtsp>().ToSelf();
            container.Bind<OnlineChannelStreamerBySdk>().ToSelf();
        }

        /// <summary>
        /// Chooses the cleaner and recording-queue classes for the node's role, then binds the
        /// pieces that both roles share.
        /// </summary>
        private void RegisterRecording(IKernel container, bool isMainNode)
        {
            // The flag is read once, during Register. A node keeps the implementation set it got
            // at start-up for the life of the kernel.
            if ( isMainNode )
            {
                // Main node: the folder-based cleaning strategy and the direct recording-queue
                // events strategy.
                container.Bind<IArchiveCleanerStrategy>().To<ArchiveCleanerForFolderStrategy>( );
                // On the main node the file queue manager is a singleton, so every consumer works
                // with the same queue manager.
                container.Bind<IArchiveCleanerFileQueueManager>().To<ArchiveCleanerFileQueueManager>( ).InSingletonScope( );
                container.Bind<IRecordingQueueEventsStrategy>( ).To<RecordingQueueEventsStrategy>( );
            }
            else
            {
                // Only satellite nodes bind IArchiveCleanerQueueManagment, as a singleton. On the
                // main node this container has no binding for that interface.
                container.Bind<IArchiveCleanerQueueManagment>().To<ArchiveCleanerQueueManagment>( ).InSingletonScope( );
                container.Bind<IArchiveCleanerStrategy>().To<ArchiveCleanerCashForFolderStrategy>();
                // The satellite file queue manager is transient, unlike the singleton used on the
                // main node. Each consumer gets its own ArchiveCleanerCashFileQueueManager.
                container.Bind<IArchiveCleanerFileQueueManager>().To<ArchiveCleanerCashFileQueueManager>();
                // Satellite nodes use the "Cash" variants of the strategy, file queue manager and
                // recording events strategy. The class names are given here as they stand.
                container.Bind<IRecordingQueueEventsStrategy>().To<RecordingCashQueueEventsStrategy>();
            }

            // The cleaner manager and directory helper are bound the same way on both node roles,
            // and both are transient.
            container.Bind < IArchiveCleanerManager > ( ).To < ArchiveCleanerManager > ( );
            container.Bind < IArchiveCleanerDirectoryHelper > ( ).To < ArchiveCleanerDirectoryHelper > ( );
            // The holders are singletons, so cleaner and recording classes created at different
            // times all see the same queues and folder lists. This is how state passes between
            // them through the container.
            container.Bind < IArchiveCleanerFileQueueHolder > ( ).To < ArchiveCleanerFileQueueHolder > ( ).InSingletonScope();
            container.Bind < IArchiveCleanerFoldersHolder > ( ).To < ArchiveCleanerFoldersHolder > ( ).InSingletonScope();
            container.Bind < IRecordingQueueEventsHolder > ( ).To < RecordingQueueEventsHolder > ( ).InSingletonScope();
            // A single ArchiveManager for the life of the kernel, on both node roles.
            container.Bind < IArchiveManager > ( ).To < ArchiveManager > ( ).InSingletonScope();


            // The record service and recording event manager are transient and are bound the same
            // way whichever strategy set was chosen above.
            container.Bind<IRecordService> ( ).To<RecordService> ( );
            container.Bind<IRecordingEventManager> ( ).To<RecordingEventManager> ( );
        }

        /// <summary>
        /// Holds only the alarm service execute facade. Register calls it straight after
        /// RegisterFacade.
        /// </summary>
        private static void RegisterTaskServerFacade(IKernel container)
        {
            // Transient. The shared state behind it lives in the singleton AlarmService, not in
            // the facade.
            container.Bind<IAlarmServiceExecuteFacade>().To<AlarmServiceExecuteFacade>();
        }

        /// <summary>
        /// Binds the facade layer, one facade per area. Facades are transient, so each request
        /// builds a new facade with new repositories and Imps beneath it, except where a singleton
        /// is injected.
        /// </summary>
        private static void RegisterFacade(IKernel container)
        {
            container.Bind< IDeviceFacade >( ).To<DeviceFacade>( );
            container.Bind< IChannelFacade >( ).To<ChannelFacade>( );
            container.Bind< IPtzFacade >( ).To<PtzFacade>( );
            container.Bind< ISettingsFacade >( ).To<SettingsFacade>( );
            container.Bind< IRoleFacade >( ).To<RoleFacade>( );
            container.Bind< IUserFacade >( ).To<UserFacade>( );
            // The authorization manager interface is bound to AuthorizationFacade, whose name
            // differs from the interface name.
            container.Bind< IAuthorizationManagerFacade >( ).To<AuthorizationFacade>( );
            container.Bind< ISurvGridFacade >( ).To<SurvGridFacade>( );
            container.Bind< IArchiveEventFacade >( ).To<ArchiveEventFacade>( );
            container.Bind< IRecordFilesFacade >( ).To<RecordFilesFacade>( );
            container.Bind< IArchiveSettingsFacade >( ).To<ArchiveSettingsFacade>( );
            container.Bind< IStreamsSettingsFacade >( ).To<StreamsSettingsFacade>( );
            container.Bind< IRecordFolderFacade >( ).To<RecordFolderFacade>( );
            container.Bind< IFolderBrowserFacade >( ).To<FolderBrowserFacade>( );
            container.Bind< IScheduleFacade >( ).To<ScheduleFacade>( );
            container.Bind< IAlarmTemplateFacade >( ).To<AlarmTemplateFacade>( );
            container.Bind< IAlarmTemplateTriggerFacade >( ).To<AlarmTemplateTriggerFacade>( );
            container.Bind< IAlarmRuleFacade >( ).To<AlarmRuleFacade>( );
            container.Bind< ISystemLogFacade >( ).To<SystemLogFacade>( );
            container.Bind< IWindowPropertiesFacade >( ).To<WindowPropertiesFacade>( );
            container.Bind< IConfigSystemFacade >( ).To<ConfigSystemFacade>( );
            container.Bind< IConfigServerFacade >( ).To<ConfigServerFacade>( );
            // The interface and class names are spelled as declared, and the binding has to use
            // those exact names.
            container.Bind< IUnistallFromConfigFacade >( ).To<UnistallFromConfigFacade>( );
            container.Bind< IConfigWindowFacade >( ).To<ConfigWindowFacade>( );
            container.Bind<IConfigUserWindowFacade>( ).To<ConfigUserWindowFacade>( );
            container.Bind<IAutoLoginClientFacade>().To<AutoLoginClientFacade>( );
            container.Bind< ICustomSettingFacade >( ).To<CustomSettingsFacade>( );
            // Group templates are the only device group-configuration area with a facade here.
            // Settings and setting values have Imps but no facade.
            container.Bind< IGroupTemplatesFacade >( ).To<GroupTemplatesFacade>( );
        }

        /// <summary>
        ///     Регистрация BusinessLogic
        /// </summary>
        /// <param name="container">контейнер</param>
        private static void RegisterBusinessLogicIoc(IKernel container)
        {
            // The shared infrastructure. The server cache, system perimeter, archive controller
            // and archive settings manager are singletons, so every service reads and changes the
            // same cache and settings objects.
            container.Bind<IServerCache>( ).To<ServerCache>( ).InSingletonScope( );
            container.Bind<ISystemPerimeter>( ).To<ServerSystemPerimeter>( ).InSingletonScope( );
            container.Bind<IArchiveController>().To<ArchiveController>().InSingletonScope();
            container.Bind<IArchiveSettingsManager>( ).To<ArchiveSettingsManager>( ).InSingletonScope( );
            // The password hasher and default password manager are singletons, shared by every
            // security component.
            container.Bind<IPasswordHasher>( ).To<PasswordHasher>( ).InSingletonScope( );
            container.Bind< IDefaultPasswordsManager >( ).To<DefaultPasswordsManager>( ).InSingletonScope( );
            // Every constructor that asks for HashAlgorithm gets the same MD5Cng object for the
            // life of the kernel, because it is a singleton.
            container.Bind<HashAlgorithm>().To<MD5Cng>().InSingletonScope();
            container.Bind<IMulticastGroupResolver>().To<MulticastGroupResolver>().InSingletonScope();
            container.Bind<IExporterFactory>().To<ExporterFactory>().InSingletonScope();
            // Server discovery, the exporter factory and the multicast group resolver are single
            // shared instances.
            container.Bind<IServerDiscoveryBase>().To<ServerDiscovery>().InSingletonScope();
            // Transient, unlike the other bindings in this method.
            container.Bind<IUpdaterServerIp>().To<ServerUpdaterServerIp>();

            // The helpers are registered here as part of business logic, so removing this call
            // removes their bindings.
            RegisterHelpers(container);
        }

        /// <summary>
        ///     Регистрация модуля бизнес логики
        /// </summary>
        /// <param name="container">контейнер</param>
        private static void RegisterImp(IKernel container)
        {
            // RegisterImp binds the business-logic implementations. They are transient unless a
            // scope is named, so most Imps are rebuilt for every facade or service that needs one.
            container.Bind<IDeviceImp>().To<DeviceImp>( );
            container.Bind<IChannelImp>().To<ChannelImp>( );
            container.Bind<IRtspImp>().To<RtspImp>( );
            container.Bind<IOnvifImp>().To<OnvifImp>( );
            container.Bind<IPtzImp>().To<PtzImp>( );
            container.Bind<ISettingsImp>().To<SettingsImp>( );
            container.Bind<IRoleImp>().To<RoleImp>( );
            container.Bind< IUserImp >( ).To<UserImp>( );
            container.Bind<IAuthorizationImp>().To<AuthorizationImp>( );
            container.Bind< ISurvGridImp >( ).To<SurvGridImp>( );
            container.Bind<IArchiveEventImp>().To<ArchiveEventImp>( );
            container.Bind<IRecordFilesImp>().To<RecordFilesImp>( );
            container.Bind<IArchiveSettingsImp>().To<ArchiveSettingsImp>( );
            container.Bind<IFolderBrowserImp>().To<FolderBrowserImp>( );
            container.Bind< IScheduleImp >( ).To<ScheduleImp>( );
            container.Bind< IScheduleIntervalImp >( ).To<ScheduleIntervalImp>( );
            container.Bind< IDailyScheduleImp >( ).To<DailyScheduleImp>( );
            container.Bind< IHolidayDatesImp >( ).To<HolidayDatesImp>( );
            container.Bind<IAlarmRuleImp>().To<AlarmRuleImp>( );
            // The implementation class name repeats "Source". It must be written as declared for
            // the binding to compile.
            container.Bind<IAlarmSourceExternalImp>().To<AlarmSourceSourceExternalImp>( );
            container.Bind<IAlarmSourceInputImp>().To<AlarmSourceInputImp>( );
            container.Bind<IAlarmSourceDetectionImp>().To<AlarmSourceDetectionImp>( );
            container.Bind<IAlarmServiceExecuteImp>().To<AlarmServiceExecuteImp>( );
            container.Bind<IAlarmTemplateImp>().To<AlarmTemplateImp>( );
            container.Bind<IAlarmTemplateTriggerImp>().To<AlarmTemplateTriggerImp>( );
            container.Bind<ITriggerAlarmChannelImp>().To<TriggerAlarmChannelImp>( );
            container.Bind<ITriggerAlarmEventImp>().To<TriggerAlarmEventImp>( );
            container.Bind<ITriggerRecordChannelImp>().To<TriggerRecordChannelImp>( );
            container.Bind< ITriggerRecordEventImp >( ).To<TriggerRecordEventImp>( );
            container.Bind< ITriggerOpenWindowImp >( ).To<TriggerOpenWindowImp>( );
            container.Bind< ITriggerPlaySoundImp >( ).To<TriggerPlaySoundImp>( );
            // The channel preset transfer Imp is named ITriggerPresetTransferImp, without
            // "Channel", unlike its repository and validator.
            container.Bind< ITriggerPresetTransferImp >( ).To<TriggerPresetTransferImp>( );
            container.Bind< ITriggerPresetTransferEventImp >( ).To<TriggerPresetTransferEventImp>( );
            container.Bind<IRecordFolderImp>().To<RecordFolderImp>( );
            container.Bind<ISnapshotSettingsImp>().To<SnapshotSettingsImp>( );
            container.Bind<IApplicationSettingsImp>().To<ApplicationSettingsImp>( );
            container.Bind<IAlarmWindowSettingsImp>().To<AlarmWindowSettingsImp>( );
            container.Bind<IWindowPropertiesImp>().To<WindowPropertiesImp>( );
            // Bound to itself, so SystemLogCleaner is requested by its concrete type and a new one
            // is created each time.
            container.Bind< SystemLogCleaner >( ).ToSelf( );

            // The system log Imp and system log view Imp are singletons, so all logging goes
            // through one instance of each.
            container.Bind<ISystemLogImp>().To<SystemLogsImp>( ).InSingletonScope( );
            container.Bind<ISystemLogViewImp>().To<SystemLogViewImp>( ).InSingletonScope( );
            container.Bind<IEventGeneralTypeImp>().To<EventGeneralTypeImp>( );
            container.Bind<IEventSubtypeImp>().To<EventSubtypeImp>( );
            container.Bind<IEventConcreteTypeImp>().To<EventConcreteTypeImp>( );
            container.Bind<ISystemLogSettingImp>().To<SystemLogSettingsImp>( );
            // The log queue manager is a singleton, so every producer of log entries adds to the
            // same queue.
            container.Bind<ILogQueueManagment>().To<LogQueueManagment>( ).InSingletonScope( );
            // The archive scheduler is a singleton, but the ISchedulerBase it may consume is bound
            // as a transient QuartzScheduler two lines below.
            container.Bind<IArchiveScheduler>().To<ArchiveScheduler>( ).InSingletonScope( );
            container.Bind<ISchedulerImp>().To<SchedulerImp>( );
            // Transient. Each class that takes ISchedulerBase gets its own QuartzScheduler object.
            container.Bind<ISchedulerBase>().To<QuartzScheduler>( );
            container.Bind<IConfigClientImp>().To<ConfigClientImp>( );
            container.Bind<IConfigIntegrationImp>().To<ConfigIntegrationImp>( );
            container.Bind<IConfigRetranslatorImp>().To<ConfigRetranslatorImp>( );
            container.Bind<IConfigServerImp>().To<ConfigServerImp>( );
            // ConfigServerImp serves two interfaces through two separate transient bindings. A
            // request for IConfigServerImp and a request for IConfigServerUpdate each build a
            // different ConfigServerImp, with no state shared between them.
            container.Bind<IConfigServerUpdate>().To<ConfigServerImp>( );
            container.Bind<IConfigSystemImp>().To<ConfigSystemImp>( );
            // Transient, with no facade bound in this file.
            container.Bind<ICleanConfigurationServiceImp>().To<CleanConfigurationServiceImp>( );
            container.Bind<IConfigWindowImp>().To<ConfigWindowImp>( );
            container.Bind<IConfigWindowMonitorImp>().To<ConfigWindowMonitorImp>( );
            container.Bind<IConfigUserWindowImp>().To<ConfigUserWindowImp>( );
            container.Bind<IStreamsSettingsImp>().To<StreamsSettingsImp>();
            container.Bind<IAutoLoginClientImp>().To<AutoLoginClientImp>( );
            container.Bind<ICustomSettingsImp>().To<CustomSettingsImp>( );
            // The group template Imps for templates, setting values and settings close the list.
            // They match the group-configuration repositories and validators above.
            container.Bind<IGroupTemplatesImp>().To<GroupTemplatesImp>( );
            container.Bind<IGroupTemplateSettingsValuesImp>().To<GroupTemplateSettingsValuesImp>( );
            container.Bind<IGroupSettingsImp>().To<GroupSettingsImp>( );
        }
    }
}
