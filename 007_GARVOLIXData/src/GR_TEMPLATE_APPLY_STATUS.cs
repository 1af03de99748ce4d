/*
 * Status entry for applying a template to a target known only by TARGET_GUID, stamped with MOMENT.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class GR_TEMPLATE_APPLY_STATUS
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public string TARGET_GUID { get; set; }
        /// <summary>
        /// Nullable, so a status row can remain with no template attached.
        /// </summary>
        public Nullable<int> TEMPLATE_ID { get; set; }
        public short STATUS { get; set; }
        public string DESCRIPTION { get; set; }
        public System.DateTime MOMENT { get; set; }
    
        public virtual GR_TEMPLATE GR_TEMPLATE { get; set; }
    }
}
