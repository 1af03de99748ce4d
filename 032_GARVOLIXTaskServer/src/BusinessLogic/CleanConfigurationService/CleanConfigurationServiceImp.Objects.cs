/*
 * Clears the configuration database repository by repository, in an order that deletes rows before
 * the rows they refer to. RemoveAllObjects does the full wipe and RemoveObjectsLinkedToServer the
 * per-server one. Both run RemoveObjects first and RemoveConfigurations last. Every repository
 * goes through the same DeleteAll, which hands its GetAll and Delete to the overload taking the
 * task.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService
{
    using GARVOLIX.Repository.Interfaces.Alarm.Alarms;
    using GARVOLIX.Repository.Interfaces.Alarm.Templates;
    using GARVOLIX.Repository.Interfaces.Archive;
    using GARVOLIX.Repository.Interfaces.ArchiveSystemSettings;
    using GARVOLIX.Repository.Interfaces.Authentication;
    using GARVOLIX.Repository.Interfaces.AutoLoginClient;
    using GARVOLIX.Repository.Interfaces.Configs;
    using GARVOLIX.Repository.Interfaces.ConfigWindows;
    using GARVOLIX.Repository.Interfaces.Devices;
    using GARVOLIX.Repository.Interfaces.Devices.GroupConfig;
    using GARVOLIX.Repository.Interfaces.Security;
    using GARVOLIX.Repository.Interfaces.Settings;
    using GARVOLIX.Repository.Interfaces.StreamsSettings;
    using GARVOLIX.Repository.Interfaces.Surveillance;
    using GARVOLIX.Repository.Interfaces.Sync;
    using GARVOLIX.Repository.Interfaces.SystemLogs;
    using GARVOLIX.Repository.Interfaces.SystemMaintenance;
    using GARVOLIX.Repository.Interfaces.Utils;

    internal partial class CleanConfigurationServiceImp
    {
        /// <summary>
        /// Full wipe: every configuration object (except the keep list), then the settings,
        /// non-permanent schedules and executed tasks that belong to no server.
        /// </summary>
        private void RemoveAllObjects(ClearDatabaseTask task)
        {
            // The cleanup of schedules, settings and executed tasks runs between the two passes:
            // after RemoveObjects and before RemoveConfigurations, which has to stay last.
            RemoveObjects(task);

            DeleteNonpermanentSchedules();
            DeleteServerIdentificatorSetting(IoCServiceGet<IServerIdentificatorSettingsRepository>());
            DeleteSystemLogSetting(IoCServiceGet<ISystemLogSettingRepository>());
            DeleteExecutedTasks();

            RemoveConfigurations(task);
        }

        /// <summary>
        /// Only the objects whose server is task.ServerId are removed (DeleteAll filters them).
        /// </summary>
        private void RemoveObjectsLinkedToServer(ClearDatabaseTask task)
        {
            RemoveObjects(task);
            // Runs the same two passes as the full wipe, without the cleanup of schedules,
            // settings and executed tasks.
            RemoveConfigurations(task);
        }

        /// <summary>
        /// Dependent rows go before the rows they refer to: sources and triggers before rules and
        /// templates, window monitors before the grids they show, cells before grids, channel
        /// settings before channels, channels before devices.
        /// </summary>
        private void RemoveObjects(ClearDatabaseTask task)
        {
            // A repository added to this list goes before every repository its rows refer to;
            // placing it after something it references breaks the order.
            DeleteAll(task, IoCServiceGet<IAlarmSourceDetectionRepository>());
            DeleteAll(task, IoCServiceGet<IAlarmSourceInputRepository>());
            DeleteAll(task, IoCServiceGet<IAlarmSourceExternalRepository>());
            DeleteAll(task, IoCServiceGet<ITriggerRecordChannelRepository>());
            DeleteAll(task, IoCServiceGet<ITriggerRecordEventRepository>());
            DeleteAll(task, IoCServiceGet<ITriggerAlarmChannelRepository>());
            DeleteAll(task, IoCServiceGet<ITriggerAlarmEventRepository>());
            DeleteAll(task, IoCServiceGet<ITriggerOpenWindowRepository>());
            DeleteAll(task, IoCServiceGet<ITriggerPlaySoundRepository>());
            DeleteAll(task, IoCServiceGet<ITriggerPresetTransferChannelRepository>());
            DeleteAll(task, IoCServiceGet<ITriggerPresetTransferEventRepository>());
            DeleteAll(task, IoCServiceGet<IAlarmRuleRepository>());
            DeleteAll(task, IoCServiceGet<IAlarmTemplateRepository>());

            DeleteAll(task, IoCServiceGet<IConfigWindowMonitorRepository>());
            DeleteAll(task, IoCServiceGet<IConfigUserWindowRepository>());
            DeleteAll(task, IoCServiceGet<IConfigWindowRepository>());
            DeleteAll(task, IoCServiceGet<IWindowPropertiesRepository>());

            DeleteAll(task, IoCServiceGet<ISurveillanceCellRepository>());
            DeleteAll(task, IoCServiceGet<ISurvGridRepository>());
            DeleteAll(task, IoCServiceGet<IGridSchemeRepository>());

            // Record files go before archive events, and template values and application statuses
            // go before the group templates.
            DeleteAll(task, IoCServiceGet<IRecordFileRepository>());
            DeleteAll(task, IoCServiceGet<IArchiveEventRepository>());

            DeleteAll(task, IoCServiceGet<IGroupTemplateSettingValuesRepository>());
            DeleteAll(task, IoCServiceGet<IGroupTemplateApplicationStatusRepository>());
            DeleteAll(task, IoCServiceGet<IGroupTemplatesRepository>());

            // Channel record settings, pre-record settings, RTSP and ONVIF rows go before
            // channels, and both channels and passwords go before devices.
            DeleteAll(task, IoCServiceGet<IChannelRecordSettingsRepository>());
            DeleteAll(task, IoCServiceGet<IChannelPreRecordSettingsRepository>());
            DeleteAll(task, IoCServiceGet<IRtspRepository>());
            DeleteAll(task, IoCServiceGet<IOnvifRepository>());
            DeleteAll(task, IoCServiceGet<IChannelRepository>());
            DeleteAll(task, IoCServiceGet<IPasswordsForAuthenticationRepository>());
            DeleteAll(task, IoCServiceGet<IDeviceRepository>());

            DeleteAll(task, IoCServiceGet<IRecordFolderRepository>());
            DeleteAll(task, IoCServiceGet<ISnapshotSettingsRepository>());
            DeleteAll(task, IoCServiceGet<IArchiveSettingsRepository>());

            DeleteAll(task, IoCServiceGet<IStreamsSettingsRepository>());
            DeleteAll(task, IoCServiceGet<ICustomSettingsRepository>());
            DeleteAll(task, IoCServiceGet<IAutoLoginClientRepository>());
            DeleteAll(task, IoCServiceGet<IConfigIntegrationRepository>());
            DeleteAll(task, IoCServiceGet<IConfigRetranslatorRepository>());

            // User history and security objects go before users, and users go before roles.
            DeleteAll(task, IoCServiceGet<IUserHistoryRepository>());
            DeleteAll(task, IoCServiceGet<ISecurityObjectRepository>());
            DeleteAll(task, IoCServiceGet<IUserRepository>());
            DeleteAll(task, IoCServiceGet<IRoleRepository>());

            DeleteAll(task, IoCServiceGet<ISyncCommandRepository>());
        }

        /// <summary>
        /// Clients, servers and systems go last: every other object refers to them.
        /// </summary>
        private void RemoveConfigurations(ClearDatabaseTask task)
        {
            DeleteAll(task, IoCServiceGet<IConfigClientRepository>());
            DeleteAll(task, IoCServiceGet<IConfigServerRepository>());
            DeleteAll(task, IoCServiceGet<IConfigSystemRepository>());
        }

        private void DeleteAll<T>(ClearDatabaseTask task, IRepository<T> repository) where T : MarshalObjects.Marshal.IMarshalObject
        {
            // GetAll and Delete are passed as method groups bound to this repository, and the
            // overload taking the task decides which of the returned objects get deleted.
            DeleteAll(task, repository.GetAll, repository.Delete);
        }
    }
}
