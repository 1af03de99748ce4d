namespace GARVOLIX.ViewModels.FileBrowserDialog.Server
{
    /// <summary>
    /// Window wrapper for the server picker: holds the injected control view model and supplies the
    /// title.
    /// </summary>
    public class FolderBrowserDialogServerWindowVm : IFolderBrowserDialogServerWindowVm
    {
        #region Fields

        /// <summary>
        /// Контрол формы выбора папки
        /// </summary>
        private readonly IFolderBrowserDialogServerControlVm _folderBrowserDialogControlVm;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="folderBrowserDialogControlVm">Контрол формы выбора папки</param>
        public FolderBrowserDialogServerWindowVm(IFolderBrowserDialogServerControlVm folderBrowserDialogControlVm)
        {
            _folderBrowserDialogControlVm = folderBrowserDialogControlVm;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Заголовок окна
        /// </summary>
        public string Title
        {
            // Uses a different resource key than the local window.
            get { return Resources.FolderBrowserDialogServerWindowVm_Title; }
        }

        /// <summary>
        /// Контрол формы выбора папки
        /// </summary>
        public IFolderBrowserDialogServerControlVm FolderBrowserDialogControlVm
        {
            get { return _folderBrowserDialogControlVm; }
        }

        #endregion Properties
    }
}
