/*
 * Holds one client configuration, identified by an IP string within a config system, together with
 * every place it is named as a target: alarm, open-window and sound actions, user windows and
 * autologin rows. The constructor starts all six sets empty so they can be filled without a null
 * check; the CONFIG_SYSTEM reference stays null until assigned.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class CONFIG_CLIENT
    {
        public CONFIG_CLIENT()
        {
            this.ALARM_TRIGGER_ALARM_CHANNEL = new HashSet<ALARM_TRIGGER_ALARM_CHANNEL>();
            this.ALARM_TRIGGER_ALARM_EVENT = new HashSet<ALARM_TRIGGER_ALARM_EVENT>();
            this.ALARM_TRIGGER_OPEN_WINDOW = new HashSet<ALARM_TRIGGER_OPEN_WINDOW>();
            this.CONFIG_USER_WINDOW = new HashSet<CONFIG_USER_WINDOW>();
            this.AUTOLOGIN_CLIENT = new HashSet<AUTOLOGIN_CLIENT>();
            this.ALARM_TRIGGER_SOUND = new HashSet<ALARM_TRIGGER_SOUND>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CONFIG_SYSTEM_ID { get; set; }
        /// <summary>
        /// A plain string; no format check is made on it here.
        /// </summary>
        public string IP { get; set; }
    
        public virtual CONFIG_SYSTEM CONFIG_SYSTEM { get; set; }
        public virtual ICollection<ALARM_TRIGGER_ALARM_CHANNEL> ALARM_TRIGGER_ALARM_CHANNEL { get; set; }
        public virtual ICollection<ALARM_TRIGGER_ALARM_EVENT> ALARM_TRIGGER_ALARM_EVENT { get; set; }
        public virtual ICollection<ALARM_TRIGGER_OPEN_WINDOW> ALARM_TRIGGER_OPEN_WINDOW { get; set; }
        public virtual ICollection<CONFIG_USER_WINDOW> CONFIG_USER_WINDOW { get; set; }
        public virtual ICollection<AUTOLOGIN_CLIENT> AUTOLOGIN_CLIENT { get; set; }
        public virtual ICollection<ALARM_TRIGGER_SOUND> ALARM_TRIGGER_SOUND { get; set; }
    }
}
