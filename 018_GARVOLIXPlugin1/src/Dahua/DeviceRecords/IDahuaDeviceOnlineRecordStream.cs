using GARVOLIX.PluginCore.Base.DeviceRecords;
namespace GARVOLIX.Plugin1.Dahua.DeviceRecords
{
    /// <summary>
    /// Playback of a Dahua device record as a stream.
    /// </summary>
    internal interface IDahuaDeviceOnlineRecordStream : IBaseDeviceOnlineRecordStream<int>
    {
    }
}
