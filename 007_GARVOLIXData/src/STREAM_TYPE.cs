/*
 * Lookup of stream types by ID, GUID and name, collecting the grid channel links that use each
 * stream type.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class STREAM_TYPE
    {
        public STREAM_TYPE()
        {
            this.GRID_CHANNEL_LINK = new HashSet<GRID_CHANNEL_LINK>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<GRID_CHANNEL_LINK> GRID_CHANNEL_LINK { get; set; }
    }
}
