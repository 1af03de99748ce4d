namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
    /// <summary>
    /// Window-level view model for the edit folder dialog: the add folder dialog with its own
    /// title, shown through the same add-folder event.
    /// </summary>
    public interface IEditFolderDialogWindowVm : IAddFolderDialogWindowVm
    {
    }
}
