/*
 * Event row tying one channel and one event type to a required start time and an optional stop
 * time, linked many-to-many with recording files.
 */
namespace GARVOLIX.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class EVENT
    {
        public EVENT()
        {
            this.RECORD_FILE = new HashSet<RECORD_FILE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CHANNEL_ID { get; set; }
        public int EVENT_TYPE_ID { get; set; }
        public System.DateTime START_TIME { get; set; }
        /// <summary>
        /// A null STOP_TIME means no end time has been stored for the event.
        /// </summary>
        public Nullable<System.DateTime> STOP_TIME { get; set; }
        public Nullable<short> ADDED_BY_SYSTEM { get; set; }
        public string EXTERNAL_EVENT { get; set; }
    
        public virtual CHANNEL CHANNEL { get; set; }
        public virtual EVENT_TYPE EVENT_TYPE { get; set; }
        /// <summary>
        /// RECORD_FILE holds an EVENT collection too, so the link runs both ways.
        /// </summary>
        public virtual ICollection<RECORD_FILE> RECORD_FILE { get; set; }
    }
}
