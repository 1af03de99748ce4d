using GARVOLIX.PluginCore.Base.DeviceSearch;
namespace GARVOLIX.Plugin2.HikVision.Search
{
    /// <summary>
    /// Search of HikVision devices on the local network.
    /// </summary>
    interface IHikVisionDeviceSearch : IBaseDeviceSearch
    {
    }
}
