/*
 * Places one channel at a numbered position of a SURV_GRID and chooses the STREAM_TYPE used there.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class GRID_CHANNEL_LINK
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int GRID_ID { get; set; }
        public int CHANNEL_ID { get; set; }
        public int STREAM_TYPE_ID { get; set; }
        public int GRID_POSITION { get; set; }
        /// <summary>
        /// Both flags are nullable shorts, so null is a third state, apart from any stored number.
        /// </summary>
        public Nullable<short> IS_PLAY_SOUND { get; set; }
        public Nullable<short> IS_KEEP_ASPECT_RATIO { get; set; }
    
        public virtual CHANNEL CHANNEL { get; set; }
        public virtual STREAM_TYPE STREAM_TYPE { get; set; }
        public virtual SURV_GRID SURV_GRID { get; set; }
    }
}
