/*
 * Entity Framework DbContext exposing one DbSet per mapped entity type, through which callers
 * query and save rows such as channels, events, grid templates and sync commands. The connection
 * string named EntityDataModelContainer supplies the database and, because OnModelCreating refuses
 * Code First, the model metadata as well. One instance tracks every entity it loads or adds, so
 * edits to navigation collections and foreign key ids reach the database only when SaveChanges is
 * called on that same instance. DbContext is not thread-safe, so use each instance from one thread
 * at a time.
 */
namespace GARVOLIX.Data
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class EntityDataModelContainer : DbContext
    {
        /// <summary>
        /// Passing "name=..." makes DbContext look the name up among the application's configured
        /// connection strings and throw if it is absent. Without that prefix, the name would be
        /// treated as a database name and a new database could be created by convention.
        /// </summary>
        public EntityDataModelContainer()
            : base("name=EntityDataModelContainer")
        {
        }
    
        /// <summary>
        /// EF calls this only when it must build the model from the classes themselves. Throwing
        /// here makes that case fail at once, so the context works only with a connection string
        /// that carries mapping metadata. Adding entity classes or properties therefore also needs
        /// that model metadata changed, not configuration in this method.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// DbContext fills every public DbSet property with a setter when an instance is built, so
        /// on a constructed context these are not null. A query on a set runs when it is
        /// enumerated; Add and Remove only mark entities, and the database changes on SaveChanges.
        /// The sets are virtual, so a derived class can override them.
        /// </summary>
        public virtual DbSet<ALARM_TEMPLATE> ALARM_TEMPLATE { get; set; }
        public virtual DbSet<ALARM_TRIGGER_ALARM_CHANNEL> ALARM_TRIGGER_ALARM_CHANNEL { get; set; }
        public virtual DbSet<ALARM_TRIGGER_ALARM_EVENT> ALARM_TRIGGER_ALARM_EVENT { get; set; }
        public virtual DbSet<ALARM_TRIGGER_RECORD_CHANNEL> ALARM_TRIGGER_RECORD_CHANNEL { get; set; }
        public virtual DbSet<ALARM_TRIGGER_RECORD_EVENT> ALARM_TRIGGER_RECORD_EVENT { get; set; }
        public virtual DbSet<AUTORUN_PREFERENCES> AUTORUN_PREFERENCES { get; set; }
        public virtual DbSet<CHANNEL> CHANNEL { get; set; }
        public virtual DbSet<CHANNEL_GROUP> CHANNEL_GROUP { get; set; }
        public virtual DbSet<CHANNEL_RTSP> CHANNEL_RTSP { get; set; }
        public virtual DbSet<DAILY_SCHEDULE> DAILY_SCHEDULE { get; set; }
        public virtual DbSet<DAY_TYPE> DAY_TYPE { get; set; }
        public virtual DbSet<DEVICE> DEVICE { get; set; }
        public virtual DbSet<DEVICE_TYPE> DEVICE_TYPE { get; set; }
        /// <summary>
        /// Events and the three-level general, subtype and concrete type hierarchy are separate
        /// sets; querying one returns its rows only, and related rows come in through navigation
        /// properties.
        /// </summary>
        public virtual DbSet<EVENT> EVENT { get; set; }
        public virtual DbSet<EVENT_CONCRETE_TYPE> EVENT_CONCRETE_TYPE { get; set; }
        public virtual DbSet<EVENT_GENERAL_TYPE> EVENT_GENERAL_TYPE { get; set; }
        public virtual DbSet<EVENT_SUBTYPE> EVENT_SUBTYPE { get; set; }
        public virtual DbSet<EVENT_TYPE> EVENT_TYPE { get; set; }
        public virtual DbSet<GRID_CHANNEL_LINK> GRID_CHANNEL_LINK { get; set; }
        public virtual DbSet<GRID_SCHEME> GRID_SCHEME { get; set; }
        public virtual DbSet<HOLIDAY_DATE> HOLIDAY_DATE { get; set; }
        public virtual DbSet<MARKER> MARKER { get; set; }
        public virtual DbSet<PASSWORDS_FOR_AUTHENTICATION> PASSWORDS_FOR_AUTHENTICATION { get; set; }
        public virtual DbSet<PROXY_TYPE> PROXY_TYPE { get; set; }
        public virtual DbSet<RECORD_FILE> RECORD_FILE { get; set; }
        public virtual DbSet<RECORD_FOLDER> RECORD_FOLDER { get; set; }
        public virtual DbSet<ROLES> ROLES { get; set; }
        public virtual DbSet<RULE_REACTION_WITH_RECORD> RULE_REACTION_WITH_RECORD { get; set; }
        public virtual DbSet<SCHEDULE> SCHEDULE { get; set; }
        public virtual DbSet<SCHEDULE_INTERVAL> SCHEDULE_INTERVAL { get; set; }
        public virtual DbSet<SECURITY_OBJECTS> SECURITY_OBJECTS { get; set; }
        public virtual DbSet<SESSION_INFO> SESSION_INFO { get; set; }
        public virtual DbSet<SETTINGS> SETTINGS { get; set; }
        public virtual DbSet<STREAM_TYPE> STREAM_TYPE { get; set; }
        public virtual DbSet<SURV_GRID> SURV_GRID { get; set; }
        public virtual DbSet<SYSTEM_LOG> SYSTEM_LOG { get; set; }
        public virtual DbSet<USER_HISTORY> USER_HISTORY { get; set; }
        public virtual DbSet<USERS> USERS { get; set; }
        public virtual DbSet<VENDOR> VENDOR { get; set; }
        public virtual DbSet<WINDOW_PROPERTIES> WINDOW_PROPERTIES { get; set; }
        public virtual DbSet<ALARM_RULE> ALARM_RULE { get; set; }
        public virtual DbSet<ALARM_RULE_MODE> ALARM_RULE_MODE { get; set; }
        public virtual DbSet<ALARM_SOURCE_EXTERNAL> ALARM_SOURCE_EXTERNAL { get; set; }
        public virtual DbSet<ALARM_SOURCE_INPUT> ALARM_SOURCE_INPUT { get; set; }
        public virtual DbSet<ALARM_SOURSE_DETECTION> ALARM_SOURSE_DETECTION { get; set; }
        public virtual DbSet<ALARM_TYPE> ALARM_TYPE { get; set; }
        public virtual DbSet<ALARM_TRIGGER_OPEN_WINDOW> ALARM_TRIGGER_OPEN_WINDOW { get; set; }
        public virtual DbSet<CONFIG_INTEGRATION> CONFIG_INTEGRATION { get; set; }
        public virtual DbSet<CONFIG_RETRANSLATOR> CONFIG_RETRANSLATOR { get; set; }
        public virtual DbSet<CONFIG_SERVER> CONFIG_SERVER { get; set; }
        public virtual DbSet<CONFIG_SYSTEM> CONFIG_SYSTEM { get; set; }
        public virtual DbSet<CONFIG_CLIENT> CONFIG_CLIENT { get; set; }
        public virtual DbSet<CONFIG_WINDOW> CONFIG_WINDOW { get; set; }
        public virtual DbSet<CONFIG_WINDOW_MONITOR> CONFIG_WINDOW_MONITOR { get; set; }
        public virtual DbSet<CONFIG_USER_WINDOW> CONFIG_USER_WINDOW { get; set; }
        public virtual DbSet<CHANNEL_RECORD_SETTINGS> CHANNEL_RECORD_SETTINGS { get; set; }
        public virtual DbSet<STREAMS_SETTINGS> STREAMS_SETTINGS { get; set; }
        public virtual DbSet<AUTOLOGIN_CLIENT> AUTOLOGIN_CLIENT { get; set; }
        public virtual DbSet<SCRIPT> SCRIPT { get; set; }
        public virtual DbSet<CUSTOM_SETTINGS> CUSTOM_SETTINGS { get; set; }
        public virtual DbSet<CHANNEL_PRERECORD_SETTINGS> CHANNEL_PRERECORD_SETTINGS { get; set; }
        public virtual DbSet<ARCHIVE_SETTINGS> ARCHIVE_SETTINGS { get; set; }
        public virtual DbSet<GR_SETTINGS> GR_SETTINGS { get; set; }
        public virtual DbSet<GR_SETTINGS_POSSIBLE_VALUES> GR_SETTINGS_POSSIBLE_VALUES { get; set; }
        public virtual DbSet<GR_TEMPLATE> GR_TEMPLATE { get; set; }
        public virtual DbSet<GR_TEMPLATE_APPLY_STATUS> GR_TEMPLATE_APPLY_STATUS { get; set; }
        public virtual DbSet<GR_TEMPLATE_SETTINGS_VALUES> GR_TEMPLATE_SETTINGS_VALUES { get; set; }
        public virtual DbSet<GR_TEMPLATE_TYPE> GR_TEMPLATE_TYPE { get; set; }
        /// <summary>
        /// EXECUTED_TASK rows carry no navigation properties, so queries on them return flat rows.
        /// </summary>
        public virtual DbSet<EXECUTED_TASK> EXECUTED_TASK { get; set; }
        public virtual DbSet<ONVIF> ONVIF { get; set; }
        public virtual DbSet<ALARM_TRIGGER_PRESET_TR_CHANNEL> ALARM_TRIGGER_PRESET_TR_CHANNEL { get; set; }
        public virtual DbSet<ALARM_TRIGGER_PRESET_TR_EVENT> ALARM_TRIGGER_PRESET_TR_EVENT { get; set; }
        public virtual DbSet<ALARM_TRIGGER_SOUND> ALARM_TRIGGER_SOUND { get; set; }
        /// <summary>
        /// SYNC_COMMAND refers to other tables only through the TABLE_NAME and OBJECT_ID strings,
        /// so EF enforces no relation for them.
        /// </summary>
        public virtual DbSet<SYNC_COMMAND> SYNC_COMMAND { get; set; }
    }
}
