/*
 * Holds one titled setting whose value is kept as a string, alongside a VALTYPE text and an
 * integer VIEWORDER.
 */
namespace GARVOLIX.Data
{
    public partial class CUSTOM_SETTINGS
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public string TITLE { get; set; }
        public int VIEWORDER { get; set; }
        public string VAL { get; set; }
        public string VALTYPE { get; set; }
    }
}
