/*
 * Entity row with an ID, GUID and NAME; its DAILY_SCHEDULE collection starts empty, so schedules
 * can be added before any load.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public class DAY_TYPE
    {
        public DAY_TYPE()
        {
            this.DAILY_SCHEDULE = new HashSet<DAILY_SCHEDULE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<DAILY_SCHEDULE> DAILY_SCHEDULE { get; set; }
    }
}
