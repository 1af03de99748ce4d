/*
 * Passes a download-archive view model and an IsPlayer flag to handlers of an export-fragment
 * event; both are set once, in the constructor.
 */
using System;
using GARVOLIX.ViewModels.DownloadArchive;

namespace GARVOLIX.ViewModels.TabCommandControls.EventArgs
{
    public class OpenExportFragmentEventArgs : System.EventArgs
    {
        public DownloadArchiveVm DownloadArchiveVm { get; private set; }
        public bool IsPlayer { get; private set; }

        public OpenExportFragmentEventArgs(DownloadArchiveVm downloadArchiveVm, bool isPlayer)
        {
            DownloadArchiveVm = downloadArchiveVm;
            IsPlayer = isPlayer;
        }
    }
}
