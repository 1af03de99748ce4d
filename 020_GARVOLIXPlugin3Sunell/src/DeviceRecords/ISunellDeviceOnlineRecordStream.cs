using GARVOLIX.PluginCore.Base.DeviceRecords;
namespace GARVOLIX.Plugin3.Sunell.DeviceRecords
{
    /// <summary>
    /// One playback of a record of a Sunell device as a stream.
    /// </summary>
    interface ISunellDeviceOnlineRecordStream : IBaseDeviceOnlineRecordStream<int>
    {
    }
}
