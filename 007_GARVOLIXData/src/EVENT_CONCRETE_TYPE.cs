/*
 * Lowest level of the event type hierarchy: each row belongs to one EVENT_SUBTYPE and collects the
 * SYSTEM_LOG rows that reference it.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class EVENT_CONCRETE_TYPE
    {
        public EVENT_CONCRETE_TYPE()
        {
            this.SYSTEM_LOG = new HashSet<SYSTEM_LOG>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public int EVENT_SUBTYPE_ID { get; set; }
        public string NAME { get; set; }
        /// <summary>
        /// Kept as plain text; nothing in this class checks or applies it.
        /// </summary>
        public string MESSAGE_STRING_FORMAT { get; set; }
    
        public virtual EVENT_SUBTYPE EVENT_SUBTYPE { get; set; }
        public virtual ICollection<SYSTEM_LOG> SYSTEM_LOG { get; set; }
    }
}
