using GARVOLIX.PluginCore.Base.DeviceRecords;
namespace GARVOLIX.Plugin1.Dahua.DeviceRecords
{
    /// <summary>
    /// Download of a Dahua device record to a file.
    /// </summary>
    internal interface IDahuaDeviceExportRecordStream : IBaseDeviceExportRecordStream<int>
    {
    }
}
