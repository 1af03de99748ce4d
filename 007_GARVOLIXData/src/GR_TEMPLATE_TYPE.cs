/*
 * Groups templates and the settings defined for them; both GR_TEMPLATE and GR_SETTINGS point back
 * to it through TYPE_ID.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class GR_TEMPLATE_TYPE
    {
        public GR_TEMPLATE_TYPE()
        {
            this.GR_TEMPLATE = new HashSet<GR_TEMPLATE>();
            this.GR_SETTINGS = new HashSet<GR_SETTINGS>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string TITLE { get; set; }
        /// <summary>
        /// TARGET_TYPE is a plain short; this class gives no meaning to its values.
        /// </summary>
        public short TARGET_TYPE { get; set; }
    
        public virtual ICollection<GR_TEMPLATE> GR_TEMPLATE { get; set; }
        public virtual ICollection<GR_SETTINGS> GR_SETTINGS { get; set; }
    }
}
