/*
 * Describes a template action that refers to a SURV_GRID and a monitor number, with user and
 * client target sets started empty by the constructor.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ALARM_TRIGGER_OPEN_WINDOW
    {
        public ALARM_TRIGGER_OPEN_WINDOW()
        {
            this.USERS = new HashSet<USERS>();
            this.CONFIG_CLIENT = new HashSet<CONFIG_CLIENT>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_TEMPLATE_ID { get; set; }
        public int SURV_ID { get; set; }
        public int MONITOR { get; set; }
        /// <summary>
        /// Short flag compared numerically, as in the other trigger types that carry it.
        /// </summary>
        public short IS_ALL_USER { get; set; }
    
        public virtual ALARM_TEMPLATE ALARM_TEMPLATE { get; set; }
        public virtual SURV_GRID SURV_GRID { get; set; }
        public virtual ICollection<USERS> USERS { get; set; }
        public virtual ICollection<CONFIG_CLIENT> CONFIG_CLIENT { get; set; }
    }
}
