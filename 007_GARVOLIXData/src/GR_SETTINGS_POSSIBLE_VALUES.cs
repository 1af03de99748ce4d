/*
 * One allowed value of a GR_SETTINGS entry, linked through SETTING_ID, with a description, an
 * order and an IS_DEFAULT flag.
 */
namespace GARVOLIX.Data
{
    public partial class GR_SETTINGS_POSSIBLE_VALUES
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int SETTING_ID { get; set; }
        public string DESCRIPTION { get; set; }
        public short IS_DEFAULT { get; set; }
        public int VIEW_ORDER { get; set; }
        public string VAL { get; set; }
    
        public virtual GR_SETTINGS GR_SETTINGS { get; set; }
    }
}
