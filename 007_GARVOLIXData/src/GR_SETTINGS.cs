/*
 * Defines one setting of a template type: TYPE_ID ties it to GR_TEMPLATE_TYPE, possible values
 * list its allowed values, and template settings values hold each template's value.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class GR_SETTINGS
    {
        public GR_SETTINGS()
        {
            // Both collections start as empty HashSets, so related rows can be added to a new
            // setting before it is saved.
            this.GR_SETTINGS_POSSIBLE_VALUES = new HashSet<GR_SETTINGS_POSSIBLE_VALUES>();
            this.GR_TEMPLATE_SETTINGS_VALUES = new HashSet<GR_TEMPLATE_SETTINGS_VALUES>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string TITLE { get; set; }
        public string ABBRV { get; set; }
        public int TYPE_ID { get; set; }
        /// <summary>
        /// An ordering number kept per setting; nothing in this class enforces uniqueness.
        /// </summary>
        public int VIEW_ORDER { get; set; }
    
        public virtual ICollection<GR_SETTINGS_POSSIBLE_VALUES> GR_SETTINGS_POSSIBLE_VALUES { get; set; }
        public virtual ICollection<GR_TEMPLATE_SETTINGS_VALUES> GR_TEMPLATE_SETTINGS_VALUES { get; set; }
        public virtual GR_TEMPLATE_TYPE GR_TEMPLATE_TYPE { get; set; }
    }
}
