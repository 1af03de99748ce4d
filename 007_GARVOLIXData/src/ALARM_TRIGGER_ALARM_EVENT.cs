/*
 * Same shape as the channel form of the alarm action but without CHANNEL_ID: a template id, a
 * monitor number, an all-users short flag, and user and client sets the constructor starts empty.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ALARM_TRIGGER_ALARM_EVENT
    {
        public ALARM_TRIGGER_ALARM_EVENT()
        {
            this.USERS = new HashSet<USERS>();
            this.CONFIG_CLIENT = new HashSet<CONFIG_CLIENT>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_TEMPLATE_ID { get; set; }
        public int MONITOR { get; set; }
        public short IS_ALL_USER { get; set; }
    
        public virtual ALARM_TEMPLATE ALARM_TEMPLATE { get; set; }
        public virtual ICollection<USERS> USERS { get; set; }
        public virtual ICollection<CONFIG_CLIENT> CONFIG_CLIENT { get; set; }
    }
}
