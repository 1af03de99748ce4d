/*
 * Holds one channel row of a device and serves as the hub many types here refer to: alarm actions
 * and detection sources, stream links, events, grid links, record files and folders, groups,
 * schedules, system log rows, users, and record and prerecord settings. The constructor sets all
 * fifteen collections to empty HashSets, so a new channel can gather related rows at once; the
 * single DEVICE reference stays null until assigned.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class CHANNEL
    {
        public CHANNEL()
        {
            this.ALARM_TRIGGER_ALARM_CHANNEL = new HashSet<ALARM_TRIGGER_ALARM_CHANNEL>();
            this.ALARM_TRIGGER_RECORD_CHANNEL = new HashSet<ALARM_TRIGGER_RECORD_CHANNEL>();
            this.CHANNEL_RTSP = new HashSet<CHANNEL_RTSP>();
            this.EVENT = new HashSet<EVENT>();
            this.GRID_CHANNEL_LINK = new HashSet<GRID_CHANNEL_LINK>();
            this.RECORD_FILE = new HashSet<RECORD_FILE>();
            this.CHANNEL_GROUP = new HashSet<CHANNEL_GROUP>();
            this.RECORD_FOLDER = new HashSet<RECORD_FOLDER>();
            this.SCHEDULE = new HashSet<SCHEDULE>();
            this.SYSTEM_LOG = new HashSet<SYSTEM_LOG>();
            this.USERS = new HashSet<USERS>();
            this.ALARM_SOURSE_DETECTION = new HashSet<ALARM_SOURSE_DETECTION>();
            this.CHANNEL_RECORD_SETTINGS = new HashSet<CHANNEL_RECORD_SETTINGS>();
            this.CHANNEL_PRERECORD_SETTINGS = new HashSet<CHANNEL_PRERECORD_SETTINGS>();
            this.ALARM_TRIGGER_PRESET_TR_CHANNEL = new HashSet<ALARM_TRIGGER_PRESET_TR_CHANNEL>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int DEVICE_ID { get; set; }
        public string NAME { get; set; }
        public int NUMBER { get; set; }
        /// <summary>
        /// Upper counts kept per channel; any check of a chosen preset or tour number against them
        /// has to happen in calling code.
        /// </summary>
        public int MAX_PRESET_NUM { get; set; }
        public int MAX_TOUR_NUM { get; set; }
        /// <summary>
        /// HAS_AUDIO is an int while CAN_DETECT below is a short, so the two flags do not share a
        /// type.
        /// </summary>
        public int HAS_AUDIO { get; set; }
        public short CAN_DETECT { get; set; }
    
        public virtual ICollection<ALARM_TRIGGER_ALARM_CHANNEL> ALARM_TRIGGER_ALARM_CHANNEL { get; set; }
        public virtual ICollection<ALARM_TRIGGER_RECORD_CHANNEL> ALARM_TRIGGER_RECORD_CHANNEL { get; set; }
        public virtual DEVICE DEVICE { get; set; }
        public virtual ICollection<CHANNEL_RTSP> CHANNEL_RTSP { get; set; }
        public virtual ICollection<EVENT> EVENT { get; set; }
        public virtual ICollection<GRID_CHANNEL_LINK> GRID_CHANNEL_LINK { get; set; }
        public virtual ICollection<RECORD_FILE> RECORD_FILE { get; set; }
        /// <summary>
        /// Pairs with CHANNEL_GROUP.CHANNEL, so group membership can be read from either end.
        /// </summary>
        public virtual ICollection<CHANNEL_GROUP> CHANNEL_GROUP { get; set; }
        public virtual ICollection<RECORD_FOLDER> RECORD_FOLDER { get; set; }
        public virtual ICollection<SCHEDULE> SCHEDULE { get; set; }
        public virtual ICollection<SYSTEM_LOG> SYSTEM_LOG { get; set; }
        public virtual ICollection<USERS> USERS { get; set; }
        public virtual ICollection<ALARM_SOURSE_DETECTION> ALARM_SOURSE_DETECTION { get; set; }
        public virtual ICollection<CHANNEL_RECORD_SETTINGS> CHANNEL_RECORD_SETTINGS { get; set; }
        public virtual ICollection<CHANNEL_PRERECORD_SETTINGS> CHANNEL_PRERECORD_SETTINGS { get; set; }
        public virtual ICollection<ALARM_TRIGGER_PRESET_TR_CHANNEL> ALARM_TRIGGER_PRESET_TR_CHANNEL { get; set; }
    }
}
