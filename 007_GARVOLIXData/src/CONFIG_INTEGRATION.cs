/*
 * Holds TCP and HTTP port settings for one server, each port paired with its own short enable
 * flag.
 */
namespace GARVOLIX.Data
{
    public partial class CONFIG_INTEGRATION
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int CONFIG_SERVER_ID { get; set; }
        public int TCP_PORT { get; set; }
        public short TCP_IS_ENABLE { get; set; }
        public int HTTP_PORT { get; set; }
        public short HTTP_IS_ENABLE { get; set; }
    
        public virtual CONFIG_SERVER CONFIG_SERVER { get; set; }
    }
}
