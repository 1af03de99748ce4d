/*
 * Ties an alarm rule to a numbered input on a device through ALARM_RULE_ID, DEVICE_ID and
 * ALARM_SOURCE_INPUT_NO.
 */
namespace GARVOLIX.Data
{
    public partial class ALARM_SOURCE_INPUT
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_RULE_ID { get; set; }
        public int DEVICE_ID { get; set; }
        public int ALARM_SOURCE_INPUT_NO { get; set; }
    
        public virtual ALARM_RULE ALARM_RULE { get; set; }
        public virtual DEVICE DEVICE { get; set; }
    }
}
