/*
 * Represents one numbered monitor entry inside a window configuration, referencing its parent
 * window by ID and collecting the SURV_GRID rows tied to it.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class CONFIG_WINDOW_MONITOR
    {
        /// <summary>
        /// Starts SURV_GRID empty so rows can be added without a null check.
        /// </summary>
        public CONFIG_WINDOW_MONITOR()
        {
            this.SURV_GRID = new HashSet<SURV_GRID>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CONFIG_WINDOW_ID { get; set; }
        public int NUMBER { get; set; }
    
        public virtual CONFIG_WINDOW CONFIG_WINDOW { get; set; }
        public virtual ICollection<SURV_GRID> SURV_GRID { get; set; }
    }
}
