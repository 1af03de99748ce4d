/*
 * Event data naming the cell controller involved in a playlist attachment; the cell cannot be
 * replaced afterwards.
 */
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs
{
    public  class PlaylistAttachmentEventArgs : System.EventArgs
    {
        public PlaylistAttachmentEventArgs(ICellController cell)
        {
            Cell = cell;
        }

        public ICellController Cell { get; private set; }
    }
}
