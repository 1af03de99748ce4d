/*
 * A named system holding its servers and clients, both sets started empty by the constructor; it
 * has no parent reference of its own.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class CONFIG_SYSTEM
    {
        public CONFIG_SYSTEM()
        {
            this.CONFIG_SERVER = new HashSet<CONFIG_SERVER>();
            this.CONFIG_CLIENT = new HashSet<CONFIG_CLIENT>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<CONFIG_SERVER> CONFIG_SERVER { get; set; }
        public virtual ICollection<CONFIG_CLIENT> CONFIG_CLIENT { get; set; }
    }
}
