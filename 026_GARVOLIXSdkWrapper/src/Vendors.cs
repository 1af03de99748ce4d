/*
 * Numbers each supported device SDK; the XM client tags every exception it builds with Vendors.XM.
 */
namespace GARVOLIX.SdkWrapper
{
    public enum Vendors
    {
        Dahua = 1,
        HikVision = 2,
        Sunell = 3,
        XM = 4,
    }
}
