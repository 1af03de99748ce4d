/*
 * Per-channel reaction for the rule in COMMON_ALARM_RULE_ID, held only as ids, short flags and
 * DURATION, with no navigation properties.
 */
namespace GARVOLIX.Data
{
    public partial class RULE_REACTION_WITH_RECORD
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int COMMON_ALARM_RULE_ID { get; set; }
        public int CHANNEL_ID { get; set; }
        public short IS_SHOW_IN_ALARM_WINDOW { get; set; }
        public short IS_RECORDING { get; set; }
        public int DURATION { get; set; }
    }
}
