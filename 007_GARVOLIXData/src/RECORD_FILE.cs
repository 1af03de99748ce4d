/*
 * One recording file of a channel, with a path, a start time, an optional stop time and encoding
 * figures, linked many-to-many with events.
 */
namespace GARVOLIX.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class RECORD_FILE
    {
        public RECORD_FILE()
        {
            this.EVENT = new HashSet<EVENT>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CHANNEL_ID { get; set; }
        public string PATH { get; set; }
        public System.DateTime START_RECORD { get; set; }
        public Nullable<System.DateTime> STOP_RECORD { get; set; }
        public int FPS { get; set; }
        public int ENCODE_MODE { get; set; }
        /// <summary>
        /// A plain int; no navigation property ties it to the VENDOR set.
        /// </summary>
        public int VENDOR { get; set; }
        public int AUDIO_CODEC { get; set; }
    
        public virtual CHANNEL CHANNEL { get; set; }
        public virtual ICollection<EVENT> EVENT { get; set; }
    }
}
