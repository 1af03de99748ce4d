/*
 * Stream selection flags stored as shorts, plus a cell count, with no relations to other entities.
 */
namespace GARVOLIX.Data
{
    public partial class STREAMS_SETTINGS
    {
        public int ID { get; set; }
        public short SELECT_MAIN_STREAM { get; set; }
        public short SELECT_ADDITIONAL_STREAM { get; set; }
        public int NUMBER_OPEN_CELLS { get; set; }
        public string GUID { get; set; }
    }
}
