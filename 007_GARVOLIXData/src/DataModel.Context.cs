/*
 * Entity Framework context for the database, with one DbSet per table that callers query, add to
 * and save through. The model comes from designer metadata named in the configured connection
 * string, not from code-first conventions. Entities move between these sets and the partial entity
 * classes, whose virtual navigation properties link related rows.
 */
namespace GARVOLIX.Data
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class GARVOLIX_DATA_BASEEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string called GARVOLIX_DATA_BASEEntities from the configuration
        /// file; if that entry is missing, the context cannot open a connection.
        /// </summary>
        public GARVOLIX_DATA_BASEEntities()
            : base("name=GARVOLIX_DATA_BASEEntities")
        {
        }
        
        /// <summary>
        /// Entity Framework calls this only when it has to build the model from code conventions.
        /// When the connection string supplies the designer metadata, it is never called.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Stops a convention-built model from being used, since it would not match the
            // database.
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// Virtual DbSet properties can be overridden, for example by a test double. Each set's
        /// entity type must exist in the metadata, or using it fails at run time.
        /// </summary>
        public virtual DbSet<ALARM_SOURCE_EXTERNAL> ALARM_SOURCE_EXTERNAL { get; set; }
        public virtual DbSet<ALARM_TRIGGER_ALARM_CHANNEL> ALARM_TRIGGER_ALARM_CHANNEL { get; set; }
        public virtual DbSet<ALARM_TRIGGER_ALARM_EVENT> ALARM_TRIGGER_ALARM_EVENT { get; set; }
        public virtual DbSet<ALARM_TRIGGER_IO> ALARM_TRIGGER_IO { get; set; }
        public virtual DbSet<ALARM_TRIGGER_OPEN_WINDOW> ALARM_TRIGGER_OPEN_WINDOW { get; set; }
        public virtual DbSet<ALARM_TRIGGER_PTZ_PRESET> ALARM_TRIGGER_PTZ_PRESET { get; set; }
        public virtual DbSet<ARC_FILE> ARC_FILE { get; set; }
        public virtual DbSet<ARC_INDEX> ARC_INDEX { get; set; }
        public virtual DbSet<ARC_PREFERENCES> ARC_PREFERENCES { get; set; }
        public virtual DbSet<AUTORUN_PREFERENCES> AUTORUN_PREFERENCES { get; set; }
        public virtual DbSet<AUTOLOGIN_CLIENT> AUTOLOGIN_CLIENT { get; set; }
        public virtual DbSet<CHANNEL> CHANNEL { get; set; }
        public virtual DbSet<CONFIG_SET> CONFIG_SET { get; set; }
        public virtual DbSet<CONFIG_SET_CHANNEL> CONFIG_SET_CHANNEL { get; set; }
        public virtual DbSet<CONFIG_SET_USER_SET_EVENT> CONFIG_SET_USER_SET_EVENT { get; set; }
        public virtual DbSet<CONFIG_USER_WINDOW> CONFIG_USER_WINDOW { get; set; }
        public virtual DbSet<DEVICE> DEVICE { get; set; }
        public virtual DbSet<EVENT_CONCRETE_TYPE> EVENT_CONCRETE_TYPE { get; set; }
        public virtual DbSet<EVENT_TYPE> EVENT_TYPE { get; set; }
        public virtual DbSet<ROLE_RIGHTS> ROLE_RIGHTS { get; set; }
        public virtual DbSet<ROLES> ROLES { get; set; }
        public virtual DbSet<SRV_LOGIN> SRV_LOGIN { get; set; }
        public virtual DbSet<SRV_SAVE_DATA> SRV_SAVE_DATA { get; set; }
        public virtual DbSet<SRV_SETTINGS> SRV_SETTINGS { get; set; }
        public virtual DbSet<SRV_USER_SETTINGS> SRV_USER_SETTINGS { get; set; }
        public virtual DbSet<SURV_GRID> SURV_GRID { get; set; }
        public virtual DbSet<SYSTEM_LOG> SYSTEM_LOG { get; set; }
        public virtual DbSet<USER_HISTORY> USER_HISTORY { get; set; }
        public virtual DbSet<USERS> USERS { get; set; }
        public virtual DbSet<VENDOR> VENDOR { get; set; }
        public virtual DbSet<WINDOW_PROPERTIES> WINDOW_PROPERTIES { get; set; }
        /// <summary>
        /// Adding a table to the model means adding its DbSet here too, or the context exposes no
        /// set for it.
        /// </summary>
        public virtual DbSet<ALARM_TRIGGER_SOUND> ALARM_TRIGGER_SOUND { get; set; }
    }
}
