/*
 * Holds one alarm rule row: its name, mode and type ids, an optional schedule id, and its
 * templates plus external, detection and input sources. The constructor fills each of the four
 * collections with an empty HashSet, so code can add related rows at once without a null check.
 */
namespace GARVOLIX.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class ALARM_RULE
    {
        public ALARM_RULE()
        {
            this.ALARM_TEMPLATE = new HashSet<ALARM_TEMPLATE>();
            this.ALARM_SOURCE_EXTERNAL = new HashSet<ALARM_SOURCE_EXTERNAL>();
            this.ALARM_SOURSE_DETECTION = new HashSet<ALARM_SOURSE_DETECTION>();
            this.ALARM_SOURCE_INPUT = new HashSet<ALARM_SOURCE_INPUT>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_RULE_MODE_ID { get; set; }
        /// <summary>
        /// Nullable, so a rule may exist with no schedule; no SCHEDULE reference is declared beside
        /// it.
        /// </summary>
        public Nullable<int> SCHEDULE_ID { get; set; }
        public string NAME { get; set; }
        public int ALARM_TYPE_ID { get; set; }
    
        public virtual ALARM_RULE_MODE ALARM_RULE_MODE { get; set; }
        public virtual ICollection<ALARM_TEMPLATE> ALARM_TEMPLATE { get; set; }
        public virtual ICollection<ALARM_SOURCE_EXTERNAL> ALARM_SOURCE_EXTERNAL { get; set; }
        public virtual ICollection<ALARM_SOURSE_DETECTION> ALARM_SOURSE_DETECTION { get; set; }
        public virtual ICollection<ALARM_SOURCE_INPUT> ALARM_SOURCE_INPUT { get; set; }
        public virtual ALARM_TYPE ALARM_TYPE { get; set; }
    }
}
