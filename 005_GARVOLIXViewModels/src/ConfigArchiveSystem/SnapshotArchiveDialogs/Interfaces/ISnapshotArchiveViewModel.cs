using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ListServers;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.SnapshotArchiveDialogs.Interfaces
{
    /// <summary>
    /// View model for the tab that sets the local snapshot folder and the space allotted to it.
    /// </summary>
    public interface ISnapshotArchiveViewModel
    {
        #region Props
        /// <summary>
        /// Путь к каталогу снимков
        /// </summary>
        string SnapshotDirectory { get; set; }
        /// <summary>
        /// Выделено для каталога снимков
        /// </summary>
        long AvailableSpace { get; set; }
        /// <summary>
        /// Доступно на диске для снимков
        /// </summary>
        long TotalAvailableSpace { get; set; }

        #endregion
        #region Commands

        /// <summary>
        /// Применить
        /// </summary>
        DelegateCommand ApplyCommand { get; }

        /// <summary>
        /// Opens a local folder picker through the event below.
        /// </summary>
        DelegateCommand BrowseCommand { get; }
        #endregion

        /// <summary>
        /// Takes the server list so the tab can work against the chosen server.
        /// </summary>
        void Initialization(IListServersControlVm listServersControlVm);

        /// <summary>
        /// Raised so the view can show the local folder picker.
        /// </summary>
        event System.EventHandler<FileBrowserDialog.Local.FolderBrowserDialogEventArgs> OnFolderBrowserDialogShow;
    }
}
