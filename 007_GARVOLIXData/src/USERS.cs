/*
 * Entity for a login account, holding its login, password, comment and a timestamp. It is the
 * principal end of many relationships, each exposed as a virtual navigation collection. The
 * constructor fills every collection, so code can add related rows to a new user before it is
 * saved. The key values of those related rows point back to this user's ID.
 */
namespace GARVOLIX.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class USERS
    {
        /// <summary>
        /// Each of the thirteen navigation collections starts as an empty HashSet. Without this,
        /// calling Add on a new user's collection would throw a NullReferenceException.
        /// </summary>
        public USERS()
        {
            this.AUTORUN_PREFERENCES = new HashSet<AUTORUN_PREFERENCES>();
            this.USER_HISTORY = new HashSet<USER_HISTORY>();
            this.WINDOW_PROPERTIES = new HashSet<WINDOW_PROPERTIES>();
            // AUTORUN_PREFERENCES1 holds the same entity type as AUTORUN_PREFERENCES but stands
            // for a second, separate relationship. Keep the two apart when changing either one.
            this.AUTORUN_PREFERENCES1 = new HashSet<AUTORUN_PREFERENCES>();
            this.CHANNEL = new HashSet<CHANNEL>();
            this.ROLES = new HashSet<ROLES>();
            this.ALARM_SOURCE_EXTERNAL = new HashSet<ALARM_SOURCE_EXTERNAL>();
            this.ALARM_TRIGGER_OPEN_WINDOW = new HashSet<ALARM_TRIGGER_OPEN_WINDOW>();
            this.ALARM_TRIGGER_ALARM_CHANNEL = new HashSet<ALARM_TRIGGER_ALARM_CHANNEL>();
            this.ALARM_TRIGGER_ALARM_EVENT = new HashSet<ALARM_TRIGGER_ALARM_EVENT>();
            this.CONFIG_USER_WINDOW = new HashSet<CONFIG_USER_WINDOW>();
            this.AUTOLOGIN_CLIENT = new HashSet<AUTOLOGIN_CLIENT>();
            this.ALARM_TRIGGER_SOUND = new HashSet<ALARM_TRIGGER_SOUND>();
        }
    
        /// <summary>
        /// ID is the key that related rows point back to. GUID is a separate string identifier.
        /// </summary>
        public int ID { get; set; }
        public string GUID { get; set; }
        public string LOGIN { get; set; }
        public string PASSWORD { get; set; }
        public System.DateTime DATETIME { get; set; }
        public string COMMENT { get; set; }
    
        #region <auto_generated> - Do not modify
    
        /// <summary>
        /// These navigations are virtual, so EF6 proxies can load them lazily on first access. They
        /// also let change tracking see edits.
        /// </summary>
        public virtual ICollection<AUTORUN_PREFERENCES> AUTORUN_PREFERENCES { get; set; }
        public virtual ICollection<USER_HISTORY> USER_HISTORY { get; set; }
        public virtual ICollection<WINDOW_PROPERTIES> WINDOW_PROPERTIES { get; set; }
        public virtual ICollection<AUTORUN_PREFERENCES> AUTORUN_PREFERENCES1 { get; set; }
        public virtual ICollection<CHANNEL> CHANNEL { get; set; }
        public virtual ICollection<ROLES> ROLES { get; set; }
        public virtual ICollection<ALARM_SOURCE_EXTERNAL> ALARM_SOURCE_EXTERNAL { get; set; }
        public virtual ICollection<ALARM_TRIGGER_OPEN_WINDOW> ALARM_TRIGGER_OPEN_WINDOW { get; set; }
        public virtual ICollection<ALARM_TRIGGER_ALARM_CHANNEL> ALARM_TRIGGER_ALARM_CHANNEL { get; set; }
        public virtual ICollection<ALARM_TRIGGER_ALARM_EVENT> ALARM_TRIGGER_ALARM_EVENT { get; set; }
        public virtual ICollection<CONFIG_USER_WINDOW> CONFIG_USER_WINDOW { get; set; }
        public virtual ICollection<AUTOLOGIN_CLIENT> AUTOLOGIN_CLIENT { get; set; }
        public virtual ICollection<ALARM_TRIGGER_SOUND> ALARM_TRIGGER_SOUND { get; set; }

        #endregion
    }
}
