/*
 * Vendor codes; Unknown is 0, so an unset field reads Unknown.
 */
namespace GARVOLIX.MarshalObjects.Marshal
{
    public enum MarshalVendors
    {
        Unknown = 0,

        Dahua = 1,

        HikVision = 2,

        Sunell = 3,

        Xm = 4,

        Onvif = 5

    }
} 
