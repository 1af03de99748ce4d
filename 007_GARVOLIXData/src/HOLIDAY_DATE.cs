/*
 * One date attached to a schedule; the nullable SCHEDULE_ID lets a date exist without any
 * schedule.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class HOLIDAY_DATE
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public Nullable<int> SCHEDULE_ID { get; set; }
        public System.DateTime DATETIME { get; set; }
    
        public virtual SCHEDULE SCHEDULE { get; set; }
    }
}
