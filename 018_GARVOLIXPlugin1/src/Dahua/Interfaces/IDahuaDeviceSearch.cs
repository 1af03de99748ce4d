using GARVOLIX.PluginCore.Base.DeviceSearch;
namespace GARVOLIX.Plugin1.Dahua.Interfaces
{
    /// <summary>
    /// Search for Dahua devices on the local network.
    /// </summary>
    internal interface IDahuaDeviceSearch : IBaseDeviceSearch
    {
    }
}
