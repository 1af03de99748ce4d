using GARVOLIX.PluginCore.Base.DeviceRecords;

namespace GARVOLIX.Plugin4.XM.DeviceRecords
{
    /// <summary>
    /// One playback of a record of an XM device as a stream.
    /// </summary>
    interface IXmDeviceOnlineRecordStream : IBaseDeviceOnlineRecordStream<int>
    {
    }
}
