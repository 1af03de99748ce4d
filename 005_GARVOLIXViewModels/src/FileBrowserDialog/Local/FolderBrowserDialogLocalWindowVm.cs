namespace GARVOLIX.ViewModels.FileBrowserDialog.Local
{
    /// <summary>
    /// Window wrapper for the local picker: holds the injected control view model and supplies the
    /// title.
    /// </summary>
    public class FolderBrowserDialogLocalWindowVm : IFolderBrowserDialogLocalWindowVm
    {
        #region Fields

        /// <summary>
        /// Контрол формы выбора папки
        /// </summary>
        private readonly IFolderBrowserDialogLocalControlVm _folderBrowserDialogControlVm;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="folderBrowserDialogControlVm">Контрол формы выбора папки</param>
        public FolderBrowserDialogLocalWindowVm(IFolderBrowserDialogLocalControlVm folderBrowserDialogControlVm)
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
            // Title comes from resources, so it follows the UI culture.
            get { return Resources.FolderBrowserDialogWindowVm_Title; }
        }

        /// <summary>
        /// Контрол формы выбора папки
        /// </summary>
        public IFolderBrowserDialogLocalControlVm FolderBrowserDialogControlVm
        {
            get { return _folderBrowserDialogControlVm; }
        }

        #endregion Properties
    }
}
