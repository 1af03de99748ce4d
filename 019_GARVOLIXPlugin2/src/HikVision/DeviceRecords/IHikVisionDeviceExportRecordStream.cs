using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.DeviceRecords
{
    /// <summary>
    /// One download of a record from a HikVision device to a file.
    /// </summary>
    interface IHikVisionDeviceExportRecordStream : IBaseDeviceExportRecordStream<HikSessionId>
    {
    }
}
