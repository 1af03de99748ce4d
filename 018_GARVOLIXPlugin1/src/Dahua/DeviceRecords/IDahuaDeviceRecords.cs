using GARVOLIX.PluginCore.Base.DeviceRecords;
namespace GARVOLIX.Plugin1.Dahua.DeviceRecords
{
    /// <summary>
    /// Search and export of the records kept on a Dahua device.
    /// </summary>
    internal interface IDahuaDeviceRecords : IBaseDeviceRecords<int>
    {
    }
}
