namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Commands
{
    /// <summary>
    /// Command handed to the archive viewer by a drop (see CommandsHelper.ToViewerCommand): the
    /// viewer tells the kinds apart by their classes (OpenChannel, OpenRecord).
    /// </summary>
    public interface IViewerCommand
    {
    }
}
