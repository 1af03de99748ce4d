/*
 * Groups the actions an alarm can fire under one named template and lists the rules that use it.
 * Each action kind has its own collection: alarm, record and preset actions each split into
 * channel and event forms, plus open-window and sound actions. The constructor sets all nine
 * collections to empty HashSets so callers can add to any of them at once; these sets keep no
 * order, so code needing actions in sequence must sort them itself.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class ALARM_TEMPLATE
    {
        public ALARM_TEMPLATE()
        {
            this.ALARM_TRIGGER_ALARM_CHANNEL = new HashSet<ALARM_TRIGGER_ALARM_CHANNEL>();
            this.ALARM_TRIGGER_ALARM_EVENT = new HashSet<ALARM_TRIGGER_ALARM_EVENT>();
            this.ALARM_TRIGGER_RECORD_CHANNEL = new HashSet<ALARM_TRIGGER_RECORD_CHANNEL>();
            this.ALARM_TRIGGER_RECORD_EVENT = new HashSet<ALARM_TRIGGER_RECORD_EVENT>();
            this.ALARM_RULE = new HashSet<ALARM_RULE>();
            this.ALARM_TRIGGER_OPEN_WINDOW = new HashSet<ALARM_TRIGGER_OPEN_WINDOW>();
            this.ALARM_TRIGGER_PRESET_TR_CHANNEL = new HashSet<ALARM_TRIGGER_PRESET_TR_CHANNEL>();
            this.ALARM_TRIGGER_PRESET_TR_EVENT = new HashSet<ALARM_TRIGGER_PRESET_TR_EVENT>();
            this.ALARM_TRIGGER_SOUND = new HashSet<ALARM_TRIGGER_SOUND>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<ALARM_TRIGGER_ALARM_CHANNEL> ALARM_TRIGGER_ALARM_CHANNEL { get; set; }
        public virtual ICollection<ALARM_TRIGGER_ALARM_EVENT> ALARM_TRIGGER_ALARM_EVENT { get; set; }
        public virtual ICollection<ALARM_TRIGGER_RECORD_CHANNEL> ALARM_TRIGGER_RECORD_CHANNEL { get; set; }
        public virtual ICollection<ALARM_TRIGGER_RECORD_EVENT> ALARM_TRIGGER_RECORD_EVENT { get; set; }
        /// <summary>
        /// Pairs with ALARM_RULE.ALARM_TEMPLATE, so a template may serve several rules and a rule
        /// may hold several templates.
        /// </summary>
        public virtual ICollection<ALARM_RULE> ALARM_RULE { get; set; }
        public virtual ICollection<ALARM_TRIGGER_OPEN_WINDOW> ALARM_TRIGGER_OPEN_WINDOW { get; set; }
        public virtual ICollection<ALARM_TRIGGER_PRESET_TR_CHANNEL> ALARM_TRIGGER_PRESET_TR_CHANNEL { get; set; }
        public virtual ICollection<ALARM_TRIGGER_PRESET_TR_EVENT> ALARM_TRIGGER_PRESET_TR_EVENT { get; set; }
        public virtual ICollection<ALARM_TRIGGER_SOUND> ALARM_TRIGGER_SOUND { get; set; }
    }
}
