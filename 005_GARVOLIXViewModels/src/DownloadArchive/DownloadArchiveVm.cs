/*
 * Groups the local-archive and device-archive page view models under one export dialog whose title
 * comes from a resource string.
 */
namespace GARVOLIX.ViewModels.DownloadArchive
{
    public class DownloadArchiveVm : IDownloadArchiveVm
    {
        public string Title
        {
            get { return Resources.ExportTimeFragments; }
        }

        public DownloadArchiveVm(IDownloadArchivePageControlVm localArchive, IDownloadArchivePageControlVm deviceArchive)
        {
            LocalArchive = localArchive;
            DeviceArchive = deviceArchive;
        }

        /// <summary>
        /// Both are assigned once by the constructor and cannot be replaced from outside; no null
        /// check is made.
        /// </summary>
        public IDownloadArchivePageControlVm LocalArchive { get; private set; }
        public IDownloadArchivePageControlVm DeviceArchive { get; private set; }
    }
}
