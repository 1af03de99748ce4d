using GARVOLIX.PluginCore.Base.DeviceRecords;
namespace GARVOLIX.Plugin3.Sunell.DeviceRecords
{
    /// <summary>
    /// One download of a record from a Sunell device.
    /// </summary>
    interface ISunellDeviceExportRecordStream : IBaseDeviceExportRecordStream<int>
    {
    }
}
