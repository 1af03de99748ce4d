/*
 * Top level of the event type hierarchy, grouping EVENT_SUBTYPE rows, each of which points back
 * through EVENT_GENERAL_TYPE_ID.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class EVENT_GENERAL_TYPE
    {
        public EVENT_GENERAL_TYPE()
        {
            this.EVENT_SUBTYPE = new HashSet<EVENT_SUBTYPE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<EVENT_SUBTYPE> EVENT_SUBTYPE { get; set; }
    }
}
