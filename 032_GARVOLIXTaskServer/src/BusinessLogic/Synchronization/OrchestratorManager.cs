/*
 * Builds and hands out synchronization orchestrators that pair the local Firebird database with a
 * remote server. The constructor fills two fixed lists once: a schema of tables and link tables
 * given to every local provider, and a narrower table collection given to every orchestrator and
 * queried by CanSynchronization. CreateSyncOrchestrator looks the server up in ServerHolder and
 * returns null if it is unknown. Otherwise it chooses a plain database or object-based local
 * provider and a download or upload orchestrator. All three fields are readonly and assigned only
 * in the constructor.
 */
using System;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.SyncOrchestrators;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Firebirds;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.Objects;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization.SyncSchemes;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Sync.Storage;
using GARVOLIX.Data;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    /// <summary>
    /// Besides creating orchestrators, exposes the schema and logger that SynchronizationService
    /// reuses when it opens its own Firebird providers for incoming sessions.
    /// </summary>
    public class OrchestratorManager : IOrchestratorManager
    {
        /// <summary>
        /// Shared by the schema, every provider and every orchestrator this class builds.
        /// </summary>
        readonly ISyncLogger _logger;
        /// <summary>
        /// Full table list handed to each local FirebirdSyncProvider and ObjectSyncProvider; it
        /// includes tables such as DEVICE_TYPE, VENDOR and EVENT that the table collection leaves
        /// out.
        /// </summary>
        readonly FirebirdSyncSchema _firebirdSyncSchema;
        /// <summary>
        /// Narrower list given to every orchestrator and checked by CanSynchronization.
        /// </summary>
        readonly FirebirdSyncTableCollection _firebirdSyncTableCollection;

        public OrchestratorManager(ISyncLogger syncLogger)
        {
            _logger = syncLogger;
            // _logger must already be assigned here, because FillSyncSchema receives it through
            // the Logger property; swapping the two assignments would give the schema a null
            // logger.
            _firebirdSyncSchema = FillSyncSchema(Logger);
            _firebirdSyncTableCollection = FillSyncTableCollection();
        }

        #region Implementation of IOrchestratorManager

        public FirebirdSyncSchema SyncSchema
        {
            get { return _firebirdSyncSchema; }
        }

        public ISyncLogger Logger
        {
            get { return _logger; }
        }

        /// <summary>
        /// Returns null when ServerHolder does not know serverId, so callers must check for it.
        /// syncAsObjects picks the object-based local provider over the plain database one, and
        /// syncDirectionOrder picks download or upload.
        /// </summary>
        public ISyncOrchestrator CreateSyncOrchestrator(
            string serverId, 
            GARVOLIX.Synchronization.Enums.SyncDirectionOrder syncDirectionOrder,
            bool syncAsObjects = false)
        {
            // The server found here only decides the null result; each private factory looks the
            // id up again.
            var competitor = ServerHolder.Instance.GetServer(serverId);
            if (competitor == null)
            {
                return null;
            }
            if (syncAsObjects)
            {
                return CreateObjectSyncOrchestrator(serverId, syncDirectionOrder);
            }
            return CreateDatabaseSyncOrchestrator(serverId, syncDirectionOrder);
        }

        /// <summary>
        /// Checks only the table collection, not the schema, so a table registered in the schema
        /// alone, such as DEVICE_TYPE, is not in this collection.
        /// </summary>
        public bool CanSynchronization(string tableName)
        {
            return _firebirdSyncTableCollection.Contains(tableName);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a proxy to the remote server and a Firebird provider on this node's connection
        /// string with the shared schema; neither is disposed here, and both stay referenced by the
        /// returned orchestrator.
        /// </summary>
        private ISyncOrchestrator CreateDatabaseSyncOrchestrator(
            string serverId,
            GARVOLIX.Synchronization.Enums.SyncDirectionOrder syncDirectionOrder)
        {
            // Repeating the lookup keeps a direct call with an unknown id from building a proxy
            // around a null server; it returns null instead.
            var competitor = ServerHolder.Instance.GetServer(serverId);
            if (competitor == null)
            {
                return null;
            }
            var proxyRemote = new SynchronizationRemoteProvider(competitor);
            var databaseLocal = new FirebirdSyncProvider(ServerNodeParameters.Instance.ConnectionString, SyncSchema, Logger);
            // Only Download is tested, so any other value of the enum yields an
            // UploadSyncOrchestrator.
            if (syncDirectionOrder == GARVOLIX.Synchronization.Enums.SyncDirectionOrder.Download)
            {
                return new DownloadSyncOrchestrator(databaseLocal, proxyRemote, _firebirdSyncTableCollection, Logger);
            }
            return new UploadSyncOrchestrator(databaseLocal, proxyRemote, _firebirdSyncTableCollection, Logger);
        }

        /// <summary>
        /// Same choice as the database path, but the orchestrator works against an
        /// ObjectSyncProvider built over the Firebird provider and the storage manager.
        /// </summary>
        private ISyncOrchestrator CreateObjectSyncOrchestrator(
            string serverId,
            GARVOLIX.Synchronization.Enums.SyncDirectionOrder syncDirectionOrder)
        {
            var competitor = ServerHolder.Instance.GetServer(serverId);
            if (competitor == null)
            {
                return null;
            }
            using (var databaseLocal = new FirebirdSyncProvider(ServerNodeParameters.Instance.ConnectionString, SyncSchema, Logger))
            {
                // Taken from the IoC container on each call; the database path needs no storage
                // manager.
                var storageManager = IoCServiceServer.Instance.Get<IStorageManager>();
                var proxyRemote = new SynchronizationRemoteProvider(competitor);
                var objectSyncProvider = new ObjectSyncProvider(storageManager, databaseLocal, SyncSchema, Logger);

                // As in the database path, anything but Download gives an upload orchestrator.
                if (syncDirectionOrder == GARVOLIX.Synchronization.Enums.SyncDirectionOrder.Download)
                {
                    return new DownloadSyncOrchestrator(objectSyncProvider, proxyRemote, _firebirdSyncTableCollection, Logger);
                }
                return new UploadSyncOrchestrator(objectSyncProvider, proxyRemote, _firebirdSyncTableCollection, Logger);
            }
        }

        /// <summary>
        /// Builds the schema that every local provider in this class and in SynchronizationService
        /// receives; the logger passed in is the constructor's _logger.
        /// </summary>
        private FirebirdSyncSchema FillSyncSchema(ISyncLogger logger)
        {
            var syncSchema = new FirebirdSyncSchema(logger);

            // Some tables pass an extra string after the type, here for SYNC_COMMAND and later for
            // many alarm and GR_ tables; the rest pass only the type.
            syncSchema.AddTable(typeof(SYNC_COMMAND), "GEN_SYNC_COMMAND_ID");
            syncSchema.AddTable(typeof(DEVICE_TYPE));
            syncSchema.AddTable(typeof(PROXY_TYPE));
            syncSchema.AddTable(typeof(VENDOR));
            syncSchema.AddTable(typeof(CONFIG_SYSTEM));
            syncSchema.AddTable(typeof(CONFIG_SERVER));
            syncSchema.AddTable(typeof(DEVICE));
            syncSchema.AddTable(typeof(CHANNEL));
            syncSchema.AddTable(typeof(CHANNEL_RTSP));
            syncSchema.AddTable(typeof(CHANNEL_RECORD_SETTINGS), "generator_channelrecordsettings");
            syncSchema.AddTable(typeof(CHANNEL_PRERECORD_SETTINGS), "generator_CHANNEL_PRERECORDSET");
            syncSchema.AddTable(typeof(ONVIF));
            syncSchema.AddTable(typeof(RECORD_FOLDER));
            syncSchema.AddTable(typeof(EVENT_TYPE));
            syncSchema.AddTable(typeof(EVENT));
            syncSchema.AddTable(typeof(RECORD_FILE));
            syncSchema.AddTable(typeof(GRID_SCHEME));
            syncSchema.AddTable(typeof(SURV_GRID));
            // Link tables are registered through dedicated Add_..._Table methods rather than
            // AddTable with an entity type; the table collection names several of the same links,
            // such as USER_ROLE_LINK, with plain strings.
            syncSchema.Add_SYSTEM_LOG_DEVICE_LINK_Table();
            syncSchema.Add_SYSTEM_LOG_CHANNEL_LINK_Table();
            syncSchema.Add_EVENT_RECORD_FILE_LINK_Table();
            syncSchema.AddTable(typeof(GRID_CHANNEL_LINK), "GENERATOR_GRIDCHANLINK");
            syncSchema.AddTable(typeof(PASSWORDS_FOR_AUTHENTICATION), "GENERATOR_PASSWAUTHENTICATION");
            syncSchema.AddTable(typeof(SECURITY_OBJECTS), "GENERATOR_SECURITYOBJECTS");
            syncSchema.Add_USER_CHANNEL_SECURITY_Table();
            syncSchema.Add_USER_ROLE_LINK_Table();
            syncSchema.AddTable(typeof(USERS));
            syncSchema.AddTable(typeof(ROLES));
            syncSchema.AddTable(typeof(WINDOW_PROPERTIES));
            syncSchema.AddTable(typeof(STREAMS_SETTINGS), "GENERATOR_STREAMS_SETTINGS");

            // Alarm section: templates, triggers, types, rule modes, rules and sources, then the
            // link tables tying triggers to clients and users.
            syncSchema.AddTable(typeof(ALARM_TEMPLATE));
            syncSchema.AddTable(typeof(ALARM_TRIGGER_ALARM_CHANNEL), "GENERATOR_ALARM_T_ALARM_C");
            syncSchema.AddTable(typeof(ALARM_TRIGGER_ALARM_EVENT), "GENERATOR_ALARM_T_ALARM_E");
            syncSchema.AddTable(typeof(ALARM_TRIGGER_OPEN_WINDOW), "GENERATOR_ALARM_T_O_W");
            syncSchema.AddTable(typeof(ALARM_TRIGGER_RECORD_CHANNEL), "GENERATOR_ALARM_T_REC_CH");
            syncSchema.AddTable(typeof(ALARM_TRIGGER_RECORD_EVENT), "GENERATOR_ALARM_T_REC_CE");
            syncSchema.AddTable(typeof(ALARM_TRIGGER_SOUND), "GEN_ALARM_TRIGGER_SOUND_ID");
            syncSchema.AddTable(typeof(ALARM_TRIGGER_PRESET_TR_CHANNEL), "GENERATOR_ALARM_T_PRES_TR_CH");
            syncSchema.AddTable(typeof(ALARM_TRIGGER_PRESET_TR_EVENT), "GENERATOR_ALARM_T_PRES_TR_EV");
            syncSchema.AddTable(typeof(ALARM_TYPE));
            syncSchema.AddTable(typeof(ALARM_RULE_MODE));
            syncSchema.AddTable(typeof(ALARM_RULE));
            syncSchema.AddTable(typeof(ALARM_SOURCE_EXTERNAL), "GENERATOR_A_EXTERNAL");
            syncSchema.AddTable(typeof(ALARM_SOURCE_INPUT), "GENERATOR_AINPUT");
            syncSchema.AddTable(typeof(ALARM_SOURSE_DETECTION), "GENERATOR_ADETECT");
            syncSchema.Add_ALARM_RULE_TEMPLATE_LINK_Table();
            syncSchema.Add_ALARM_TRIGGER_OPENW_CONFCLIENT_Table();
            syncSchema.Add_ALARM_TRIGGER_OPENW_USERS_Table();
            syncSchema.Add_ALARM_TRIGGER_SOUND_CONFCLIENT_Table();
            syncSchema.Add_ALARM_TRIGGER_SOUND_USERS_Table();
            syncSchema.Add_ALARM_TRIGGER_AC_CONFCLIENT_Table();
            syncSchema.Add_ALARM_TRIGGER_AC_USERS_Table();
            syncSchema.Add_ALARM_TRIGGER_AE_CONFCLIENT_Table();
            syncSchema.Add_ALARM_TRIGGER_AE_USERS_Table();

            // Configuration section for system, server, client, integration, retranslator and
            // window settings, ending with the CONFIGWINDOWMONITOR_SURVGRID link.
            syncSchema.AddTable(typeof(CONFIG_SERVER));
            syncSchema.AddTable(typeof(CONFIG_SYSTEM));
            syncSchema.AddTable(typeof(CONFIG_CLIENT));
            syncSchema.AddTable(typeof(CONFIG_INTEGRATION));
            syncSchema.AddTable(typeof(CONFIG_RETRANSLATOR));
            syncSchema.AddTable(typeof(CONFIG_WINDOW));
            syncSchema.AddTable(typeof(CONFIG_USER_WINDOW));
            syncSchema.AddTable(typeof(CONFIG_WINDOW_MONITOR), "GENERATOR_CONFIGWINDOWMONITOR");
            syncSchema.Add_CONFIGWINDOWMONITOR_SURVGRID_Table();

            // Schedule tables, followed by autologin clients and custom settings.
            syncSchema.AddTable(typeof(DAY_TYPE));
            syncSchema.AddTable(typeof(SCHEDULE));
            syncSchema.AddTable(typeof(DAILY_SCHEDULE));
            syncSchema.AddTable(typeof(HOLIDAY_DATE));
            syncSchema.AddTable(typeof(SCHEDULE_INTERVAL));
            syncSchema.AddTable(typeof(AUTOLOGIN_CLIENT));
            syncSchema.AddTable(typeof(CUSTOM_SETTINGS));

            // GR_ template tables, then record folders, archive settings and the links from
            // channels to record folders and schedules.
            syncSchema.AddTable(typeof(GR_TEMPLATE), "GEN_GR_TEMPLATE_ID");
            syncSchema.AddTable(typeof(GR_TEMPLATE_TYPE));
            syncSchema.AddTable(typeof(GR_SETTINGS), "GR_SETTINGS_BI");
            syncSchema.AddTable(typeof(GR_TEMPLATE_SETTINGS_VALUES), "GEN_GR_TEMPLATE_SETTINGS_VALUES");
            syncSchema.AddTable(typeof(GR_TEMPLATE_APPLY_STATUS), "GEN_GR_TEMPLATE_APPLY_STATUS_ID");
            syncSchema.AddTable(typeof(RECORD_FOLDER));
            syncSchema.AddTable(typeof(ARCHIVE_SETTINGS));
            syncSchema.Add_CHANNEL_RECORD_FOLDER_LINK_Table();
            syncSchema.Add_CHANNEL_SCHEDULE_LINK_Table();

            return syncSchema;
        }

        /// <summary>
        /// Builds the list the orchestrators synchronize: entity tables by type through AddTable,
        /// link tables by name as SyncTable. It leaves out schema tables such as DEVICE_TYPE,
        /// VENDOR, EVENT, RECORD_FILE and the SYSTEM_LOG links.
        /// </summary>
        private FirebirdSyncTableCollection FillSyncTableCollection()
        {
            var firebirdSyncTableCollection = new FirebirdSyncTableCollection();
            firebirdSyncTableCollection.AddTable(typeof(SYNC_COMMAND));
            firebirdSyncTableCollection.AddTable(typeof(PASSWORDS_FOR_AUTHENTICATION));
            firebirdSyncTableCollection.AddTable(typeof(SECURITY_OBJECTS));
            firebirdSyncTableCollection.AddTable(typeof(USERS));
            firebirdSyncTableCollection.AddTable(typeof(ROLES));
            // Added by name here, while the schema registers the same link through
            // Add_USER_ROLE_LINK_Table.
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("USER_ROLE_LINK"));
            firebirdSyncTableCollection.AddTable(typeof(CONFIG_SYSTEM));
            firebirdSyncTableCollection.AddTable(typeof(CONFIG_SERVER));
            firebirdSyncTableCollection.AddTable(typeof(CONFIG_CLIENT));
            firebirdSyncTableCollection.AddTable(typeof(CONFIG_INTEGRATION));
            firebirdSyncTableCollection.AddTable(typeof(CONFIG_RETRANSLATOR));
            firebirdSyncTableCollection.AddTable(typeof(CONFIG_WINDOW));
            firebirdSyncTableCollection.AddTable(typeof(CONFIG_USER_WINDOW));
            firebirdSyncTableCollection.AddTable(typeof(CONFIG_WINDOW_MONITOR));
            firebirdSyncTableCollection.AddTable(typeof(SURV_GRID));
            // Named link that the schema adds through Add_CONFIGWINDOWMONITOR_SURVGRID_Table.
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("CONFIGWINDOWMONITOR_SURVGRID"));
            firebirdSyncTableCollection.AddTable(typeof(DEVICE));
            firebirdSyncTableCollection.AddTable(typeof(CHANNEL));
            firebirdSyncTableCollection.AddTable(typeof(CHANNEL_RTSP));
            firebirdSyncTableCollection.AddTable(typeof(CHANNEL_RECORD_SETTINGS));
            firebirdSyncTableCollection.AddTable(typeof(CHANNEL_PRERECORD_SETTINGS));
            firebirdSyncTableCollection.AddTable(typeof(ONVIF));
            firebirdSyncTableCollection.AddTable(typeof(GRID_CHANNEL_LINK));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("USER_CHANNEL_SECURITY"));
            firebirdSyncTableCollection.AddTable(typeof(STREAMS_SETTINGS));
            // Alarm entries; unlike the schema, this list has no ALARM_TYPE or ALARM_RULE_MODE.
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TEMPLATE));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_ALARM_CHANNEL));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_ALARM_EVENT));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_OPEN_WINDOW));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_RECORD_CHANNEL));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_RECORD_EVENT));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_SOUND));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_PRESET_TR_CHANNEL));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_PRESET_TR_EVENT));
            // The eight trigger-to-client and trigger-to-user links, by name, matching the
            // Add_ALARM_TRIGGER_..._Table calls in the schema.
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_TRIGGER_OPENW_CONFCLIENT"));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_TRIGGER_OPENW_USERS"));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_TRIGGER_SOUND_CONFCLIENT"));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_TRIGGER_SOUND_USERS"));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_TRIGGER_AC_CONFCLIENT"));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_TRIGGER_AC_USERS"));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_TRIGGER_AE_CONFCLIENT"));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_TRIGGER_AE_USERS"));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_RULE));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_SOURCE_EXTERNAL));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_SOURCE_INPUT));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_SOURSE_DETECTION));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("ALARM_RULE_TEMPLATE_LINK"));
            // Schedule entries; DAY_TYPE from the schema is not listed.
            firebirdSyncTableCollection.AddTable(typeof(SCHEDULE));
            firebirdSyncTableCollection.AddTable(typeof(DAILY_SCHEDULE));
            firebirdSyncTableCollection.AddTable(typeof(HOLIDAY_DATE));
            firebirdSyncTableCollection.AddTable(typeof(SCHEDULE_INTERVAL));
            firebirdSyncTableCollection.AddTable(typeof(AUTOLOGIN_CLIENT));
            firebirdSyncTableCollection.AddTable(typeof(CUSTOM_SETTINGS));
            // GR_TEMPLATE_TYPE and GR_SETTINGS, present in the schema, are not listed.
            firebirdSyncTableCollection.AddTable(typeof(GR_TEMPLATE));
            firebirdSyncTableCollection.AddTable(typeof(GR_TEMPLATE_SETTINGS_VALUES));
            firebirdSyncTableCollection.AddTable(typeof(GR_TEMPLATE_APPLY_STATUS));
            firebirdSyncTableCollection.AddTable(typeof(ARCHIVE_SETTINGS));
            firebirdSyncTableCollection.AddTable(typeof(RECORD_FOLDER));
            // Both channel links are named here and added by dedicated methods in the schema.
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("CHANNEL_RECORD_FOLDER_LINK"));
            firebirdSyncTableCollection.Add(new GARVOLIX.Synchronization.SyncTable("CHANNEL_SCHEDULE_LINK"));
            return firebirdSyncTableCollection;
        }

        #endregion
    }
}
