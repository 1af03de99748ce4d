/*
 * Entity for one system log row: a timestamp, a user name, a message and text for the device and
 * channel. The row links to its event type, channel and device through navigation properties.
 */
namespace GARVOLIX.Data
{
    using System;
    
    public partial class SYSTEM_LOG
    {
        public int RECORD_ID { get; set; }
        public string GUID { get; set; }
        public int EVENT_CONCRETE_TYPE_ID { get; set; }
        public System.DateTime DATETIME { get; set; }
        public string USERNAME { get; set; }
        public string MESSAGE { get; set; }
        public string DEVICE_TXT { get; set; }
        public string CHANNEL_TXT { get; set; }
    
        #region <auto_generated> - Do not modify
    
        public virtual EVENT_CONCRETE_TYPE EVENT_CONCRETE_TYPE { get; set; }
        /// <summary>
        /// Unlike EVENT_CONCRETE_TYPE, these two navigations have no key property in this class.
        /// </summary>
        public virtual CHANNEL CHANNEL { get; set; }
        public virtual DEVICE DEVICE { get; set; }

        #endregion
    }
}
