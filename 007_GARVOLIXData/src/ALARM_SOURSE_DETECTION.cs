/*
 * Ties an alarm rule to one channel as a detection source; both ids are required integers.
 */
namespace GARVOLIX.Data
{
    public partial class ALARM_SOURSE_DETECTION
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_RULE_ID { get; set; }
        public int CHANNEL_ID { get; set; }
    
        public virtual ALARM_RULE ALARM_RULE { get; set; }
        public virtual CHANNEL CHANNEL { get; set; }
    }
}
