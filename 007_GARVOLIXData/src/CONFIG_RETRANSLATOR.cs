/*
 * Holds a protocol, a port, and lowest and highest multicast address strings for one server; the
 * addresses are plain strings, not parsed values.
 */
namespace GARVOLIX.Data
{
    public partial class CONFIG_RETRANSLATOR
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CONFIG_SERVER_ID { get; set; }
        public string PROTOCOL { get; set; }
        public int PORT { get; set; }
        public string LOWESTUDPMULTICASTADDRESS { get; set; }
        public string HIGHESTUDPMULTICASTADDRESS { get; set; }
    
        public virtual CONFIG_SERVER CONFIG_SERVER { get; set; }
    }
}
