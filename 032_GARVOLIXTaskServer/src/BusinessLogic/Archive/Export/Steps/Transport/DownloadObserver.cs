/*
 * Relays download progress to subscribers as DownloadProgressUpdatedEventArgs. It derives from
 * MarshalByRefObject so it can be used by reference across an application domain boundary.
 */
using System;
using GARVOLIX.PluginCore.Results.DeviceRecords.Observers;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder;
using GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.ArhiveEventArgs;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport
{
    class DownloadObserver : MarshalByRefObject, IExportRecordStreamObserver
    {
        // Событие обновления процесса экспорта
        public event EventHandler<DownloadProgressUpdatedEventArgs> OnDownloadProgress;

        public void ProgressReceive(uint progress)
        {
            // Copying the delegate to a local first means an unsubscribe between the null check
            // and the call cannot cause a NullReferenceException.
            var handler = OnDownloadProgress;
            if (handler != null)
                handler(
                    this,
                    new DownloadProgressUpdatedEventArgs(progress));
        }

        public void DownloadCompleted()
        {
        }
    }
}
