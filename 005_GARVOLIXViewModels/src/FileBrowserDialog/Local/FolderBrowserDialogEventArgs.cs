/*
 * Event data carrying the local folder-browser window view model, set once in the constructor and
 * read-only afterwards.
 */
using System;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Local
{
    /// <summary>
    /// Окно обзора папок
    /// </summary>
    public class FolderBrowserDialogEventArgs : EventArgs
    {
        public IFolderBrowserDialogLocalWindowVm WindowVm { get; private set; }

        public FolderBrowserDialogEventArgs(IFolderBrowserDialogLocalWindowVm windowVm)
        {
            WindowVm = windowVm;
        }
    }
}
