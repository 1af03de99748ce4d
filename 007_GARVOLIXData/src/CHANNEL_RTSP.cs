/*
 * Stores a numbered LINK string for a channel, keyed by ID_CHANNEL rather than CHANNEL_ID.
 */
namespace GARVOLIX.Data
{
    public partial class CHANNEL_RTSP
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ID_CHANNEL { get; set; }
        public int NUMBER { get; set; }
        public string LINK { get; set; }
    
        public virtual CHANNEL CHANNEL { get; set; }
    }
}
