/*
 * Callbacks for a record export, carrying progress updates and a completion notice.
 */
namespace GARVOLIX.PluginCore.Results.DeviceRecords.Observers
{
    public interface IExportRecordStreamObserver
    {
        void ProgressReceive(uint progress);
        void DownloadCompleted();
    }
}
