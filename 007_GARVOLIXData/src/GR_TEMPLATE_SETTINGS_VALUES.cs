/*
 * Join row holding one template's value for one setting, linked by TEMPLATE_ID and SETTING_ID,
 * with VAL kept as a string.
 */
namespace GARVOLIX.Data
{
    public partial class GR_TEMPLATE_SETTINGS_VALUES
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int TEMPLATE_ID { get; set; }
        public int SETTING_ID { get; set; }
        public string DESCRIPTION { get; set; }
        public string VAL { get; set; }
    
        public virtual GR_SETTINGS GR_SETTINGS { get; set; }
        public virtual GR_TEMPLATE GR_TEMPLATE { get; set; }
    }
}
