/*
 * Holds prerecord settings, a DURATION, a long BITRATE and a short enable flag, for a channel that
 * is optional because CHANNEL_ID is nullable.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class CHANNEL_PRERECORD_SETTINGS
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public Nullable<int> CHANNEL_ID { get; set; }
        public int DURATION { get; set; }
        public long BITRATE { get; set; }
        public short IS_ENABLED { get; set; }
    
        public virtual CHANNEL CHANNEL { get; set; }
    }
}
