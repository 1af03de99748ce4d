/*
 * Ties a schedule to one day type, carrying both foreign-key IDs with navigation properties and a
 * collection of SCHEDULE_INTERVAL rows that belong to that pairing.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class DAILY_SCHEDULE
    {
        /// <summary>
        /// Starts SCHEDULE_INTERVAL empty so intervals can be added straight away.
        /// </summary>
        public DAILY_SCHEDULE()
        {
            this.SCHEDULE_INTERVAL = new HashSet<SCHEDULE_INTERVAL>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int SCHEDULE_ID { get; set; }
        public int DAY_TYPE_ID { get; set; }
    
        public virtual DAY_TYPE DAY_TYPE { get; set; }
        public virtual SCHEDULE SCHEDULE { get; set; }
        public virtual ICollection<SCHEDULE_INTERVAL> SCHEDULE_INTERVAL { get; set; }
    }
}
