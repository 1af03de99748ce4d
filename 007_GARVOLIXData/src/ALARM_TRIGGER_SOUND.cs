/*
 * Sound action in a template, given by a PRESET_NUMBER and a DURATION, aimed at the users and
 * client configurations in its two sets, which the constructor starts empty.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ALARM_TRIGGER_SOUND
    {
        public ALARM_TRIGGER_SOUND()
        {
            this.CONFIG_CLIENT = new HashSet<CONFIG_CLIENT>();
            this.USERS = new HashSet<USERS>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_TEMPLATE_ID { get; set; }
        public int PRESET_NUMBER { get; set; }
        /// <summary>
        /// A short, not a bool; it sits beside the explicit USERS set.
        /// </summary>
        public short IS_ALL_USER { get; set; }
        public int DURATION { get; set; }
    
        public virtual ALARM_TEMPLATE ALARM_TEMPLATE { get; set; }
        public virtual ICollection<CONFIG_CLIENT> CONFIG_CLIENT { get; set; }
        public virtual ICollection<USERS> USERS { get; set; }
    }
}
