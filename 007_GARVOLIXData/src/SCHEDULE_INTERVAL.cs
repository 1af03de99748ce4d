/*
 * Time span inside one DAILY_SCHEDULE, bounded by two required DateTime values, START_TIME and
 * STOP_TIME.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class SCHEDULE_INTERVAL
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int DAILY_SCHEDULE_ID { get; set; }
        public System.DateTime START_TIME { get; set; }
        public System.DateTime STOP_TIME { get; set; }
    
        public virtual DAILY_SCHEDULE DAILY_SCHEDULE { get; set; }
    }
}
