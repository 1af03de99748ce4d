using GARVOLIX.PluginCore.Base.DeviceRecords;

namespace GARVOLIX.Plugin4.XM.DeviceRecords
{
    /// <summary>
    /// One download of a record from an XM device to a file.
    /// </summary>
    interface IXmDeviceExportRecordStream : IBaseDeviceExportRecordStream<int>
    {
    }
}
