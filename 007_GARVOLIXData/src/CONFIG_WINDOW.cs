/*
 * Describes a named window configuration that owns a set of monitor entries and the user
 * assignments that point back to it.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class CONFIG_WINDOW
    {
        /// <summary>
        /// Starts both collections empty so callers can add items without checking for null.
        /// </summary>
        public CONFIG_WINDOW()
        {
            this.CONFIG_WINDOW_MONITOR = new HashSet<CONFIG_WINDOW_MONITOR>();
            this.CONFIG_USER_WINDOW = new HashSet<CONFIG_USER_WINDOW>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<CONFIG_WINDOW_MONITOR> CONFIG_WINDOW_MONITOR { get; set; }
        public virtual ICollection<CONFIG_USER_WINDOW> CONFIG_USER_WINDOW { get; set; }
    }
}
