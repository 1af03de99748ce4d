/*
 * Marker with a free-text VERSION string and an optional timestamp, owning the SCRIPT rows that
 * reference it through MARKER_ID.
 */
namespace GARVOLIX.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class MARKER
    {
        public MARKER()
        {
            this.SCRIPT = new HashSet<SCRIPT>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string VERSION { get; set; }
        public Nullable<System.DateTime> DATETIME { get; set; }
    
        public virtual ICollection<SCRIPT> SCRIPT { get; set; }
    }
}
