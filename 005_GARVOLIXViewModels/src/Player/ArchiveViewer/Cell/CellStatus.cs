/*
 * Playback cell states; None is listed first and so is the enum's default value.
 */
namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Cell
{
    public enum CellStatus
    {
        None,
        Playing,
        Buffering,
        FileNotFound,
        Error
    }
}
