/*
 * Event form of the record action, with the same post-record pair as the channel form but no
 * CHANNEL_ID.
 */
namespace GARVOLIX.Data
{
    public partial class ALARM_TRIGGER_RECORD_EVENT
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_TEMPLATE_ID { get; set; }
        public short IS_POST_RECORD { get; set; }
        public int POST_RECORD_SECOND { get; set; }
    
        public virtual ALARM_TEMPLATE ALARM_TEMPLATE { get; set; }
    }
}
