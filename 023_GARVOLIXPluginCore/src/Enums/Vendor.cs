/*
 * Vendor numbers start at 1, so the default value 0 names no vendor.
 */
namespace GARVOLIX.PluginCore.Enums {
    public enum Vendor
    {
        Dahua = 1,
        HikVision = 2,
        Sunell = 3,
        Xm = 4,
        Onvif = 5
    }
}
