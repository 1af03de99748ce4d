/*
 * Holds a rule mode row with its id, GUID and name, plus the rules using it, a set the constructor
 * starts empty.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ALARM_RULE_MODE
    {
        public ALARM_RULE_MODE()
        {
            this.ALARM_RULE = new HashSet<ALARM_RULE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<ALARM_RULE> ALARM_RULE { get; set; }
    }
}
