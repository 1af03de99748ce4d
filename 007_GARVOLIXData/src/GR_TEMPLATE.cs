/*
 * Named template of one GR_TEMPLATE_TYPE; its settings values store the template's value for each
 * setting, and apply status rows record a status for each target.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class GR_TEMPLATE
    {
        public GR_TEMPLATE()
        {
            this.GR_TEMPLATE_APPLY_STATUS = new HashSet<GR_TEMPLATE_APPLY_STATUS>();
            this.GR_TEMPLATE_SETTINGS_VALUES = new HashSet<GR_TEMPLATE_SETTINGS_VALUES>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string TITLE { get; set; }
        /// <summary>
        /// Same link as the GR_TEMPLATE_TYPE navigation; keep both consistent.
        /// </summary>
        public int TYPE_ID { get; set; }
    
        public virtual GR_TEMPLATE_TYPE GR_TEMPLATE_TYPE { get; set; }
        public virtual ICollection<GR_TEMPLATE_APPLY_STATUS> GR_TEMPLATE_APPLY_STATUS { get; set; }
        public virtual ICollection<GR_TEMPLATE_SETTINGS_VALUES> GR_TEMPLATE_SETTINGS_VALUES { get; set; }
    }
}
