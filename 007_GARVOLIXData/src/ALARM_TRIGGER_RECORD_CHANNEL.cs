/*
 * Record action for one channel in a template; IS_POST_RECORD is a short flag and
 * POST_RECORD_SECOND an int stored beside it.
 */
namespace GARVOLIX.Data
{
    public partial class ALARM_TRIGGER_RECORD_CHANNEL
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_TEMPLATE_ID { get; set; }
        public int CHANNEL_ID { get; set; }
        public short IS_POST_RECORD { get; set; }
        public int POST_RECORD_SECOND { get; set; }
    
        public virtual ALARM_TEMPLATE ALARM_TEMPLATE { get; set; }
        public virtual CHANNEL CHANNEL { get; set; }
    }
}
