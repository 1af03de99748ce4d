/*
 * Session record with a start time, an optional stop time and a required LAST_LOG_TIME; a null
 * STOP_TIME means no stop time was stored.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class SESSION_INFO
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public System.DateTime START_TIME { get; set; }
        public Nullable<System.DateTime> STOP_TIME { get; set; }
        public System.DateTime LAST_LOG_TIME { get; set; }
    }
}
