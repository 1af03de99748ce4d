/*
 * Event data carrying the server folder-browser window view model, set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Server
{
    /// <summary>
    /// Окно обзора папок
    /// </summary>
    public class FolderBrowserDialogEventArgs : EventArgs
    {
        public IFolderBrowserDialogServerWindowVm WindowVm { get; private set; }

        public FolderBrowserDialogEventArgs(IFolderBrowserDialogServerWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }
}
