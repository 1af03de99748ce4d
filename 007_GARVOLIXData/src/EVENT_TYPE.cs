/*
 * Lookup of event types by ID, GUID and name, with the EVENT rows of each type reachable through
 * EVENT.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class EVENT_TYPE
    {
        public EVENT_TYPE()
        {
            this.EVENT = new HashSet<EVENT>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<EVENT> EVENT { get; set; }
    }
}
