/*
 * Holds an alarm type row with id, GUID and name, and the rules of that type, started as an empty
 * set.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ALARM_TYPE
    {
        public ALARM_TYPE()
        {
            this.ALARM_RULE = new HashSet<ALARM_RULE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<ALARM_RULE> ALARM_RULE { get; set; }
    }
}
