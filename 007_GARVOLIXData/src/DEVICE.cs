/*
 * Entity row describing a networked device: its address, ports, login, model and firmware details,
 * plus foreign keys to vendor, device type, an optional proxy type and a config server. Its
 * collections hold the related channels, system log entries, alarm source inputs and ONVIF
 * records.
 */
namespace GARVOLIX.Data
{
    using System;
    using System.Collections.Generic;
    
    public class DEVICE
    {
        public DEVICE()
        {
            // All four collections start as empty sets, so related rows can be added to a new
            // device without a null check.
            this.CHANNEL = new HashSet<CHANNEL>();
            this.SYSTEM_LOG = new HashSet<SYSTEM_LOG>();
            this.ALARM_SOURCE_INPUT = new HashSet<ALARM_SOURCE_INPUT>();
            this.ONVIF = new HashSet<ONVIF>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int VENDOR_ID { get; set; }
        public int DEVICE_TYPE_ID { get; set; }
        /// <summary>
        /// Only this key is nullable, so a device may have no proxy type, while the vendor, device
        /// type and config server keys always carry a value.
        /// </summary>
        public Nullable<int> PROXY_TYPE_ID { get; set; }
        public string NAME { get; set; }
        public string IP { get; set; }
        public int PORT { get; set; }
        public string MAC { get; set; }
        public string LOGIN { get; set; }
        public string PASSWORD { get; set; }
        public Nullable<System.DateTime> ADDITION_DATE { get; set; }
        public string MODEL_NAME { get; set; }
        public int CONFIG_SERVER_ID { get; set; }
        public int ALARM_IN_PORT_NUM { get; set; }
        public int ALARM_OUT_PORT_NUM { get; set; }
        public string SERIAL_NO { get; set; }
        public string VERSION_FIRMWARE { get; set; }
        public int HTTP_PORT { get; set; }
        public int RTSP_PORT { get; set; }
        public string DOMAIN_NAME { get; set; }
        public int RTSP_ENABLED { get; set; }
    
        /// <summary>
        /// Virtual, so Entity Framework can override these in generated proxies to load related
        /// rows lazily and track changes.
        /// </summary>
        public virtual ICollection<CHANNEL> CHANNEL { get; set; }
        public virtual DEVICE_TYPE DEVICE_TYPE { get; set; }
        public virtual PROXY_TYPE PROXY_TYPE { get; set; }
        public virtual VENDOR VENDOR { get; set; }
        public virtual ICollection<SYSTEM_LOG> SYSTEM_LOG { get; set; }
        public virtual ICollection<ALARM_SOURCE_INPUT> ALARM_SOURCE_INPUT { get; set; }
        public virtual CONFIG_SERVER CONFIG_SERVER { get; set; }
        public virtual ICollection<ONVIF> ONVIF { get; set; }
    }
}
