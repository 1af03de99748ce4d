using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
namespace GARVOLIX.Plugin2.HikVision.DeviceRecords
{
    /// <summary>
    /// One playback of a record of a HikVision device as a stream.
    /// </summary>
    interface IHikVisionDeviceOnlineRecordStream : IBaseDeviceOnlineRecordStream<HikSessionId>
    {
    }
}
