using GARVOLIX.PluginCore.Base.DeviceSearch;

namespace GARVOLIX.Plugin4.XM.Interfaces
{
    /// <summary>
    /// Search of XM devices on the local network.
    /// </summary>
    interface IXmDeviceSearch : IBaseDeviceSearch
    {
    }
}
