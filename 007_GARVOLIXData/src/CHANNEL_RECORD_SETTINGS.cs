/*
 * Holds record settings for a channel, optional since CHANNEL_ID is nullable: a stream type id, a
 * long PACKAGE_SIZE and an int RECORD_MODE.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class CHANNEL_RECORD_SETTINGS
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public Nullable<int> CHANNEL_ID { get; set; }
        public int REC_STREAMTYPE_ID { get; set; }
        public long PACKAGE_SIZE { get; set; }
        public int RECORD_MODE { get; set; }
    
        public virtual CHANNEL CHANNEL { get; set; }
    }
}
