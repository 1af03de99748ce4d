/*
 * Callbacks for online record playback, receiving frame buffers and progress values.
 */
namespace GARVOLIX.PluginCore.Results.DeviceRecords.Observers {
    public interface IOnlineRecordStreamObserver
    {
        void ReceiveNewFrame(byte[] buffer);
        void ProgressReceive(uint progress);
    }
}
