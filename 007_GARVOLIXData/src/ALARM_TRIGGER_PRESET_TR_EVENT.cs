/*
 * Event form of the preset action: a template id and SELECTED_PTZ_TOUR_NUMBER, with no channel.
 */
namespace GARVOLIX.Data
{
    public partial class ALARM_TRIGGER_PRESET_TR_EVENT
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int ALARM_TEMPLATE_ID { get; set; }
        public int SELECTED_PTZ_TOUR_NUMBER { get; set; }
    
        public virtual ALARM_TEMPLATE ALARM_TEMPLATE { get; set; }
    }
}
