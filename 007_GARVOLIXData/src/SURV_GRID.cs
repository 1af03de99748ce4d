/*
 * Named grid built on one GRID_SCHEME, holding the channel placements, window properties,
 * open-window alarm triggers and monitor configs that reference it.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class SURV_GRID
    {
        public SURV_GRID()
        {
            // All four collections start empty, so related rows can be attached to a new grid
            // before saving; adding the same instance twice keeps one entry.
            this.GRID_CHANNEL_LINK = new HashSet<GRID_CHANNEL_LINK>();
            this.WINDOW_PROPERTIES = new HashSet<WINDOW_PROPERTIES>();
            this.ALARM_TRIGGER_OPEN_WINDOW = new HashSet<ALARM_TRIGGER_OPEN_WINDOW>();
            this.CONFIG_WINDOW_MONITOR = new HashSet<CONFIG_WINDOW_MONITOR>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
        public int SCHEME_ID { get; set; }
        /// <summary>
        /// Stored as a short, not a bool.
        /// </summary>
        public short IS_SYSTEM_GRID { get; set; }
    
        public virtual ICollection<GRID_CHANNEL_LINK> GRID_CHANNEL_LINK { get; set; }
        public virtual GRID_SCHEME GRID_SCHEME { get; set; }
        public virtual ICollection<WINDOW_PROPERTIES> WINDOW_PROPERTIES { get; set; }
        public virtual ICollection<ALARM_TRIGGER_OPEN_WINDOW> ALARM_TRIGGER_OPEN_WINDOW { get; set; }
        public virtual ICollection<CONFIG_WINDOW_MONITOR> CONFIG_WINDOW_MONITOR { get; set; }
    }
}
