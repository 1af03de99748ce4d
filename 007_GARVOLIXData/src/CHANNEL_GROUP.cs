/*
 * Holds a named channel group that refers to its own type: CHANNEL_GROUP1 is a set of groups,
 * CHANNEL_GROUP2 a single group, and PARENT_ID is a required int, so every row carries some parent
 * value.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class CHANNEL_GROUP
    {
        public CHANNEL_GROUP()
        {
            CHANNEL_GROUP1 = new HashSet<CHANNEL_GROUP>();
            this.CHANNEL = new HashSet<CHANNEL>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int PARENT_ID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<CHANNEL_GROUP> CHANNEL_GROUP1 { get; set; }
        public virtual CHANNEL_GROUP CHANNEL_GROUP2 { get; set; }
        public virtual ICollection<CHANNEL> CHANNEL { get; set; }
    }
}
