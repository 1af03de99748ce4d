namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
    /// <summary>
    /// Window-level view model for the add folder dialog.
    /// </summary>
    public interface IAddFolderDialogWindowVm
    {
        /// <summary>
        /// Заголовок окна
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Вью-модель контрола
        /// </summary>
        IAddFolderDialogControlVm AddFolderDialogControlVm { get; }
    }
}
