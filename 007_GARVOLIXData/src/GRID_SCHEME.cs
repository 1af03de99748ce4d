/*
 * Named scheme whose SCHEME data is kept as a byte array; each SURV_GRID that uses it points back
 * through SCHEME_ID.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class GRID_SCHEME
    {
        public GRID_SCHEME()
        {
            this.SURV_GRID = new HashSet<SURV_GRID>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
        public byte[] SCHEME { get; set; }
    
        public virtual ICollection<SURV_GRID> SURV_GRID { get; set; }
    }
}
