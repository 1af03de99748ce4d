/*
 * Lookup entity giving each device type an ID, GUID and name, with the devices of that type
 * reachable through DEVICE.
 */
namespace GARVOLIX.Data
{
    using System.Collections.Generic;
    
    public partial class DEVICE_TYPE
    {
        public DEVICE_TYPE()
        {
            this.DEVICE = new HashSet<DEVICE>();
        }
    
        public int ID { get; set; }
        public string GUID { get; set; }
        public string NAME { get; set; }
    
        public virtual ICollection<DEVICE> DEVICE { get; set; }
    }
}
