/*
 * Plain row pairing an ID and GUID with a string VAL.
 */
namespace GARVOLIX.Data
{
    public partial class SETTINGS
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public string VAL { get; set; }
    }
}
