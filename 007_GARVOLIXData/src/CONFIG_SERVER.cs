/*
 * Holds one server entry in a config system, with protocol, IP, port, display name and a SERVER_ID
 * string beside the integer ID. It collects the server's integration and retranslator settings,
 * devices, autologin rows and archive settings, each set started empty by the constructor.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class CONFIG_SERVER
    {
        public CONFIG_SERVER()
        {
            this.CONFIG_INTEGRATION = new HashSet<CONFIG_INTEGRATION>();
            this.CONFIG_RETRANSLATOR = new HashSet<CONFIG_RETRANSLATOR>();
            this.DEVICE = new HashSet<DEVICE>();
            this.AUTOLOGIN_CLIENT = new HashSet<AUTOLOGIN_CLIENT>();
            this.ARCHIVE_SETTINGS = new HashSet<ARCHIVE_SETTINGS>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CONFIG_SYSTEM_ID { get; set; }
        public string PROTOCOL { get; set; }
        public string IP { get; set; }
        public int PORT { get; set; }
        public string DISPLAY_NAME { get; set; }
        /// <summary>
        /// A string separate from the integer ID key, so code matching servers must be clear which
        /// of the two it compares.
        /// </summary>
        public string SERVER_ID { get; set; }
    
        public virtual ICollection<CONFIG_INTEGRATION> CONFIG_INTEGRATION { get; set; }
        public virtual ICollection<CONFIG_RETRANSLATOR> CONFIG_RETRANSLATOR { get; set; }
        public virtual CONFIG_SYSTEM CONFIG_SYSTEM { get; set; }
        public virtual ICollection<DEVICE> DEVICE { get; set; }
        public virtual ICollection<AUTOLOGIN_CLIENT> AUTOLOGIN_CLIENT { get; set; }
        public virtual ICollection<ARCHIVE_SETTINGS> ARCHIVE_SETTINGS { get; set; }
    }
}
