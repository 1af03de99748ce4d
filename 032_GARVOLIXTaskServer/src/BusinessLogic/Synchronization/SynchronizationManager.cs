/*
 * Builds one Firebird synchronization setup and uses it to create orchestrators that sync this
 * node's database with another server. The static Instance's constructor creates a file logger,
 * then a schema describing every table the local provider may touch, then the narrower collection
 * of tables that are actually exchanged. CreateSyncOrchestrator looks up the server id in
 * ServerHolder and wraps the found metadata in a SynchronizationProvider as the remote side. It
 * opens a FirebirdSyncProvider on this node's connection string as the local side, then hands both
 * to a SyncOrchestrator along with the shared table collection and logger. An unknown id yields
 * null.
 */
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Users;
using GARVOLIX.Repository.Interfaces.Device;
using GARVOLIX.Repository.Interfaces.Events;
using GARVOLIX.Repository.Interfaces.GridsAndWindows;
using GARVOLIX.Repository.Interfaces.Settings;
using GARVOLIX.Repository.Interfaces.Users;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Schema;
using GARVOLIX.Synchronization.Tables;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Service;
using GARVOLIX.TaskServer.Wcf;
using FirebirdSyncProvider = GARVOLIX.Synchronization.Providers.FirebirdMetadata.FirebirdSyncProvider;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class SynchronizationManager
    {
        /// <summary>
        /// Created during type initialization, so the logger, schema and table collection exist
        /// before first use; an exception thrown while filling them reaches callers as a
        /// TypeInitializationException on first access to the class.
        /// </summary>
        public static readonly SynchronizationManager Instance = new SynchronizationManager();

        private readonly ILogger _logger;
        /// <summary>
        /// Describes every table the local Firebird provider works with, including tables that are
        /// never exchanged.
        /// </summary>
        private readonly FirebirdSyncSchema _firebirdSyncSchema;
        /// <summary>
        /// Built once and handed to every orchestrator this manager creates; it decides which
        /// tables an orchestrator synchronizes.
        /// </summary>
        private readonly FirebirdSyncTableCollection _firebirdSyncTableCollection;

        public FirebirdSyncSchema SyncSchema
        {
            get { return _firebirdSyncSchema; }
        }

        public ILogger Logger
        {
            get { return _logger; }
        }

        protected SynchronizationManager()
        {
            _logger = new FileLogger();
            // Must run after _logger is assigned, because FillSyncSchema receives Logger, which
            // returns _logger; swapping the two lines would pass null.
            _firebirdSyncSchema = FillSyncSchema(Logger);
            _firebirdSyncTableCollection = FillSyncTableCollection();
        }

        /// <summary>
        /// Returns null when ServerHolder has no server for serverId, and in that case no provider
        /// is created, so callers must check the result before starting a sync.
        /// </summary>
        public SyncOrchestrator CreateSyncOrchestrator(string serverId)
        {
            var foundMetadata = ServerHolder.Instance.GetServer(serverId);
            if (foundMetadata != null)
            {
                // Remote side: the found server's metadata goes to SynchronizationProvider, which
                // reaches it through a ServerSynchronizationClientContract.
                var serverSync = new SynchronizationProvider(foundMetadata);
                // Local side: this node's own database, opened with the node's connection string
                // and described by the shared schema and logger.
                var localProvider = new FirebirdSyncProvider(ServerNodeParameters.Instance.ConnectionString, SyncSchema,
                                                             Logger);
                return new SyncOrchestrator(localProvider, serverSync, _firebirdSyncTableCollection, Logger: Logger);
            }
            return null;
        }

        /// <summary>
        /// Registers tables in groups: reference and device data, link tables, users and window
        /// settings, alarms, configuration, schedules, then autologin and custom settings.
        /// AddTable(Type) takes the table from an entity type, and the three-argument form also
        /// passes a Firebird generator name and the key column ID.
        /// </summary>
        private FirebirdSyncSchema FillSyncSchema(ILogger logger)
        {
            var firebirdSyncSchema = new FirebirdSyncSchema(logger);


            firebirdSyncSchema.AddTable(typeof (DEVICE_TYPE));
            firebirdSyncSchema.AddTable(typeof (PROXY_TYPE));
            firebirdSyncSchema.AddTable(typeof (VENDOR));
            firebirdSyncSchema.AddTable(typeof (CONFIG_SYSTEM));
            firebirdSyncSchema.AddTable(typeof (CONFIG_SERVER));
            firebirdSyncSchema.AddTable(typeof (DEVICE));
            firebirdSyncSchema.AddTable(typeof (CHANNEL));
            firebirdSyncSchema.AddTable(typeof (RECORD_FOLDER));
            firebirdSyncSchema.AddTable(typeof (EVENT_TYPE));
            firebirdSyncSchema.AddTable(typeof (EVENT));
            firebirdSyncSchema.AddTable(typeof (RECORD_FILE));
            firebirdSyncSchema.AddTable(typeof (GRID_SCHEME));
            firebirdSyncSchema.AddTable(typeof (SURV_GRID));

            // Link tables are registered through dedicated schema methods rather than through an
            // entity type.
            firebirdSyncSchema.Add_SYSTEM_LOG_DEVICE_LINK_Table();
            firebirdSyncSchema.Add_SYSTEM_LOG_CHANNEL_LINK_Table();
            firebirdSyncSchema.Add_EVENT_RECORD_FILE_LINK_Table();
            // For example, GRID_CHANNEL_LINK is tied to generator GENERATOR_GRIDCHANLINK with key
            // column ID, and the other three-argument calls follow the same pattern.
            firebirdSyncSchema.AddTable(typeof (GRID_CHANNEL_LINK), "GENERATOR_GRIDCHANLINK", "ID");
            firebirdSyncSchema.AddTable(typeof (PASSWORDS_FOR_AUTHENTICATION), "GENERATOR_PASSWAUTHENTICATION", "ID");
            firebirdSyncSchema.AddTable(typeof (SECURITY_OBJECTS), "GENERATOR_SECURITYOBJECTS", "ID");
            firebirdSyncSchema.Add_USER_CHANNEL_SECURITY_Table();
            firebirdSyncSchema.Add_USER_ROLE_LINK_Table();

            firebirdSyncSchema.AddTable(typeof (USERS));
            firebirdSyncSchema.AddTable(typeof (ROLES));
            firebirdSyncSchema.AddTable(typeof (WINDOW_PROPERTIES));
            firebirdSyncSchema.AddTable(typeof (SNAPSHOT_SETTINGS));
            firebirdSyncSchema.AddTable(typeof (STREAMS_SETTINGS), "GENERATOR_STREAMS_SETTINGS", "ID");

            firebirdSyncSchema.AddTable(typeof (ALARM_TEMPLATE));
            firebirdSyncSchema.AddTable(typeof (ALARM_TRIGGER_ALARM_CHANNEL), "GENERATOR_ALARM_T_ALARM_C", "ID");
            firebirdSyncSchema.AddTable(typeof (ALARM_TRIGGER_ALARM_EVENT), "GENERATOR_ALARM_T_ALARM_E", "ID");
            firebirdSyncSchema.AddTable(typeof (ALARM_TRIGGER_OPEN_WINDOW), "GENERATOR_ALARM_T_O_W", "ID");
            firebirdSyncSchema.AddTable(typeof (ALARM_TRIGGER_RECORD_CHANNEL), "GENERATOR_ALARM_T_REC_CH", "ID");
            firebirdSyncSchema.AddTable(typeof (ALARM_TRIGGER_RECORD_EVENT), "GENERATOR_ALARM_T_REC_CE", "ID");
            firebirdSyncSchema.AddTable(typeof (ALARM_TYPE));
            firebirdSyncSchema.AddTable(typeof (ALARM_RULE_MODE));
            firebirdSyncSchema.AddTable(typeof (ALARM_RULE));
            firebirdSyncSchema.AddTable(typeof (ALARM_SOURCE_EXTERNAL), "GENERATOR_A_EXTERNAL", "ID");
            firebirdSyncSchema.AddTable(typeof (ALARM_SOURCE_INPUT), "GENERATOR_AINPUT", "ID");
            firebirdSyncSchema.AddTable(typeof (ALARM_SOURSE_DETECTION), "GENERATOR_ADETECT", "ID");
            firebirdSyncSchema.Add_ALARM_RULE_TEMPLATE_LINK_Table();
            firebirdSyncSchema.Add_ALARM_TRIGGER_OPENW_CONFCLIENT_Table();
            firebirdSyncSchema.Add_ALARM_TRIGGER_OPENW_USERS_Table();
            firebirdSyncSchema.Add_ALARM_TRIGGER_AC_CONFCLIENT_Table();
            firebirdSyncSchema.Add_ALARM_TRIGGER_AC_USERS_Table();
            firebirdSyncSchema.Add_ALARM_TRIGGER_AE_CONFCLIENT_Table();
            firebirdSyncSchema.Add_ALARM_TRIGGER_AE_USERS_Table();

            firebirdSyncSchema.AddTable(typeof (CONFIG_SERVER));
            firebirdSyncSchema.AddTable(typeof (CONFIG_SYSTEM));
            firebirdSyncSchema.AddTable(typeof (CONFIG_CLIENT));
            firebirdSyncSchema.AddTable(typeof (CONFIG_INTEGRATION));
            firebirdSyncSchema.AddTable(typeof (CONFIG_RETRANSLATOR));
            firebirdSyncSchema.AddTable(typeof (CONFIG_WINDOW));
            firebirdSyncSchema.AddTable(typeof (CONFIG_USER_WINDOW));
            firebirdSyncSchema.AddTable(typeof (CONFIG_WINDOW_MONITOR), "GENERATOR_CONFIGWINDOWMONITOR", "ID");
            firebirdSyncSchema.Add_CONFIGWINDOWMONITOR_SURVGRID_Table();

            firebirdSyncSchema.AddTable(typeof (DAY_TYPE));
            firebirdSyncSchema.AddTable(typeof (SCHEDULE));
            firebirdSyncSchema.AddTable(typeof (DAILY_SCHEDULE));
            firebirdSyncSchema.AddTable(typeof (HOLIDAY_DATE));
            firebirdSyncSchema.AddTable(typeof (SCHEDULE_INTERVAL));

            firebirdSyncSchema.AddTable(typeof (AUTOLOGIN_CLIENT));
            firebirdSyncSchema.AddTable(typeof (CUSTOM_SETTINGS));

            return firebirdSyncSchema;
        }


        /// <summary>
        /// Lists the tables that orchestrators exchange, which is a subset of the schema:
        /// DEVICE_TYPE, PROXY_TYPE, VENDOR, EVENT, EVENT_TYPE, RECORD_FILE, RECORD_FOLDER,
        /// GRID_SCHEME, WINDOW_PROPERTIES and DAY_TYPE are described in the schema but not listed
        /// here. Every entry here has a matching registration in FillSyncSchema, either by type or
        /// by a dedicated link-table method.
        /// </summary>
        private FirebirdSyncTableCollection FillSyncTableCollection()
        {
            var firebirdSyncTableCollection = new FirebirdSyncTableCollection();

            #region Синхронизация Пользователей

            firebirdSyncTableCollection.AddTable(typeof (PASSWORDS_FOR_AUTHENTICATION));
            firebirdSyncTableCollection.AddTable(typeof (SECURITY_OBJECTS));
            firebirdSyncTableCollection.AddTable(typeof (USERS));
            firebirdSyncTableCollection.AddTable(typeof (ROLES));
            // Link tables that have no entity type are added by name as a SyncTable. The same name
            // appears in the schema method Add_USER_ROLE_LINK_Table.
            firebirdSyncTableCollection.Add(new SyncTable("USER_ROLE_LINK"));
            #endregion

            #region Синхронизация конфигурационных таблиц

            firebirdSyncTableCollection.AddTable(typeof (CONFIG_SYSTEM));
            firebirdSyncTableCollection.AddTable(typeof (CONFIG_SERVER));
            firebirdSyncTableCollection.AddTable(typeof (CONFIG_CLIENT));
            firebirdSyncTableCollection.AddTable(typeof (CONFIG_INTEGRATION));
            firebirdSyncTableCollection.AddTable(typeof (CONFIG_RETRANSLATOR));
            firebirdSyncTableCollection.AddTable(typeof (CONFIG_WINDOW));
            firebirdSyncTableCollection.AddTable(typeof (CONFIG_USER_WINDOW));
            firebirdSyncTableCollection.AddTable(typeof (CONFIG_WINDOW_MONITOR));
            firebirdSyncTableCollection.AddTable(typeof (SURV_GRID));
            // Added after both CONFIG_WINDOW_MONITOR and SURV_GRID, the two tables whose names
            // this link table joins.
            firebirdSyncTableCollection.Add(new SyncTable("CONFIGWINDOWMONITOR_SURVGRID"));

            #endregion

            #region Синхронизация Каналов и Девайсов

            firebirdSyncTableCollection.AddTable(typeof (DEVICE));
            firebirdSyncTableCollection.AddTable(typeof (CHANNEL));
            firebirdSyncTableCollection.AddTable(typeof (GRID_CHANNEL_LINK));
            // Added by name like the other link tables, and it matches the schema's
            // Add_USER_CHANNEL_SECURITY_Table.
            firebirdSyncTableCollection.Add(new SyncTable("USER_CHANNEL_SECURITY"));

            #endregion

            #region Синхронизация "Snapshot Settings" и "Streams Settings"

            firebirdSyncTableCollection.AddTable(typeof (SNAPSHOT_SETTINGS));
            firebirdSyncTableCollection.AddTable(typeof (STREAMS_SETTINGS));

            #endregion

            #region Синхронизация "Alarm rule and Alarm source"

            // ALARM_TYPE and ALARM_RULE_MODE are registered in the schema but are not synchronized
            // here.
            firebirdSyncTableCollection.AddTable(typeof (ALARM_TEMPLATE));
            
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_ALARM_CHANNEL));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_ALARM_EVENT));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_TRIGGER_OPEN_WINDOW));
            firebirdSyncTableCollection.AddTable(typeof (ALARM_TRIGGER_RECORD_CHANNEL));
            firebirdSyncTableCollection.AddTable(typeof (ALARM_TRIGGER_RECORD_EVENT));

            // The six trigger-to-client and trigger-to-user link tables are added by name, and
            // each has its own Add_..._Table registration in the schema.
            firebirdSyncTableCollection.Add(new SyncTable("ALARM_TRIGGER_OPENW_CONFCLIENT"));
            firebirdSyncTableCollection.Add(new SyncTable("ALARM_TRIGGER_OPENW_USERS"));
            firebirdSyncTableCollection.Add(new SyncTable("ALARM_TRIGGER_AC_CONFCLIENT"));
            firebirdSyncTableCollection.Add(new SyncTable("ALARM_TRIGGER_AC_USERS"));
            firebirdSyncTableCollection.Add(new SyncTable("ALARM_TRIGGER_AE_CONFCLIENT"));
            firebirdSyncTableCollection.Add(new SyncTable("ALARM_TRIGGER_AE_USERS"));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_RULE));
            
            firebirdSyncTableCollection.AddTable(typeof(ALARM_SOURCE_EXTERNAL));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_SOURCE_INPUT));
            firebirdSyncTableCollection.AddTable(typeof(ALARM_SOURSE_DETECTION));
            // Added by name and matched by the schema's Add_ALARM_RULE_TEMPLATE_LINK_Table.
            firebirdSyncTableCollection.Add(new SyncTable("ALARM_RULE_TEMPLATE_LINK"));
            #endregion

            #region Синхронизация Расписаний

            // DAY_TYPE, although it is registered in the schema, is not part of this group.
            firebirdSyncTableCollection.AddTable(typeof (SCHEDULE));
            firebirdSyncTableCollection.AddTable(typeof (DAILY_SCHEDULE));
            firebirdSyncTableCollection.AddTable(typeof (HOLIDAY_DATE));
            firebirdSyncTableCollection.AddTable(typeof (SCHEDULE_INTERVAL));

            #endregion

            #region Autologin и CustomSettings

            firebirdSyncTableCollection.AddTable(typeof (AUTOLOGIN_CLIENT));
            firebirdSyncTableCollection.AddTable(typeof (CUSTOM_SETTINGS));

            #endregion

            return firebirdSyncTableCollection;
        }
    }
}
