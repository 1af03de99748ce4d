/*
 * Stores, for one template and channel, which SELECTED_PTZ_TOUR_NUMBER to select; it has no user
 * or client target sets.
 */
namespace GARVOLIX.Data
{
    public partial class ALARM_TRIGGER_PRESET_TR_CHANNEL
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_TEMPLATE_ID { get; set; }
        public int CHANNEL_ID { get; set; }
        public int SELECTED_PTZ_TOUR_NUMBER { get; set; }
    
        public virtual ALARM_TEMPLATE ALARM_TEMPLATE { get; set; }
        public virtual CHANNEL CHANNEL { get; set; }
    }
}
