/*
 * Lookup of proxy types by ID, GUID and name, collecting the DEVICE rows that use each type.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class PROXY_TYPE
    {
        public PROXY_TYPE()
        {
            this.DEVICE = new HashSet<DEVICE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<DEVICE> DEVICE { get; set; }
    }
}
