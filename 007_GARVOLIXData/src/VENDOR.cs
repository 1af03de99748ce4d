/*
 * Entity for a device vendor, with a name and GUID. The constructor gives its DEVICE collection an
 * empty set, so devices can be added right away.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class VENDOR
    {
        public VENDOR()
        {
            this.DEVICE = new HashSet<DEVICE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        #region <auto_generated> - Do not modify
    
        /// <summary>
        /// Devices belonging to this vendor. The set is virtual, so EF6 can load it lazily.
        /// </summary>
        public virtual ICollection<DEVICE> DEVICE { get; set; }

        #endregion
    }
}
