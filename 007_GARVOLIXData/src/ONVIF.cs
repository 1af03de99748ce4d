/*
 * Stores one device service URL for a DEVICE, linked through DEVICE_ID.
 */
namespace GARVOLIX.Data
{
    public partial class ONVIF
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public int DEVICE_ID { get; set; }
        public string URL_DEVICE_SERVICE { get; set; }
    
        public virtual DEVICE DEVICE { get; set; }
    }
}
