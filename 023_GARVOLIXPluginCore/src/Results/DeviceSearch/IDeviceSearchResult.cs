/*
 * Describes one device found by a search: its vendor id, IP address and port, type as text, serial
 * number, MAC address and ONVIF details.
 */
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Results.DeviceSearch
{
    public interface IDeviceSearchResult
    {
        int VendorId { get; }
        string IpAddress { get; }
        int Port { get; }
        string DeviceType { get; }
        string SerialNo { get; }
        string MacAddress { get; }
        OnvifInfo OnvifInfo { get; }
    }
}
