namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
    /// <summary>
    /// Window-level view model for the delete folder dialog.
    /// </summary>
    public interface IDeleteFolderDialogWindowVm
    {
        /// <summary>
        /// Заголовок окна
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Вью-модель контрола
        /// </summary>
        IDeleteFolderDialogControlVm DeleteFolderDialogControlVm { get; }
    }
}
