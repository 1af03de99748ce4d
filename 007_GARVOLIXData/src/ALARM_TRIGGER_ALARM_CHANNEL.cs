/*
 * Describes an alarm action for one channel on a given monitor within a template, with the users
 * and client configurations it targets. The constructor starts both target sets empty.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ALARM_TRIGGER_ALARM_CHANNEL
    {
        public ALARM_TRIGGER_ALARM_CHANNEL()
        {
            this.USERS = new HashSet<USERS>();
            this.CONFIG_CLIENT = new HashSet<CONFIG_CLIENT>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_TEMPLATE_ID { get; set; }
        public int CHANNEL_ID { get; set; }
        public int MONITOR { get; set; }
        /// <summary>
        /// Stored as a short, not a bool, so callers compare its numeric value.
        /// </summary>
        public short IS_ALL_USER { get; set; }
    
        public virtual ALARM_TEMPLATE ALARM_TEMPLATE { get; set; }
        public virtual CHANNEL CHANNEL { get; set; }
        public virtual ICollection<USERS> USERS { get; set; }
        public virtual ICollection<CONFIG_CLIENT> CONFIG_CLIENT { get; set; }
    }
}
