/*
 * Middle level of the event type hierarchy, under one general type and over its concrete types.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class EVENT_SUBTYPE
    {
        public EVENT_SUBTYPE()
        {
            this.EVENT_CONCRETE_TYPE = new HashSet<EVENT_CONCRETE_TYPE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        /// <summary>
        /// Holds the same link as the EVENT_GENERAL_TYPE navigation, so keep both consistent when
        /// setting either.
        /// </summary>
        public int EVENT_GENERAL_TYPE_ID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<EVENT_CONCRETE_TYPE> EVENT_CONCRETE_TYPE { get; set; }
        public virtual EVENT_GENERAL_TYPE EVENT_GENERAL_TYPE { get; set; }
    }
}
