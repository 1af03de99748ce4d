/*
 * Named schedule owning daily schedules and holiday dates, and linked to the channels that use it.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class SCHEDULE
    {
        /// <summary>
        /// All three collections start as empty HashSets, so items can be added to a new schedule
        /// before it is saved.
        /// </summary>
        public SCHEDULE()
        {
            this.DAILY_SCHEDULE = new HashSet<DAILY_SCHEDULE>();
            this.HOLIDAY_DATE = new HashSet<HOLIDAY_DATE>();
            this.CHANNEL = new HashSet<CHANNEL>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
        public short IS_PERMANENT { get; set; }
    
        public virtual ICollection<DAILY_SCHEDULE> DAILY_SCHEDULE { get; set; }
        public virtual ICollection<HOLIDAY_DATE> HOLIDAY_DATE { get; set; }
        public virtual ICollection<CHANNEL> CHANNEL { get; set; }
    }
}
