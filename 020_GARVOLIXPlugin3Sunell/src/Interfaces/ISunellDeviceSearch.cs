using GARVOLIX.PluginCore.Base.DeviceSearch;
namespace GARVOLIX.Plugin3.Sunell.Interfaces
{
    /// <summary>
    /// Search of Sunell devices on the local network through the SDK's CMS searcher.
    /// </summary>
    interface ISunellDeviceSearch : IBaseDeviceSearch
    {
        void SetHandle(int cmsHandle);
    }
}
