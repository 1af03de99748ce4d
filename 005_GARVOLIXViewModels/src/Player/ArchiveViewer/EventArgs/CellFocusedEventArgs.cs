/*
 * Event data naming the cell controller that gained focus, fixed at construction.
 */
using System;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs
{
    public class CellFocusedEventArgs : System.EventArgs
    {
        public CellFocusedEventArgs(ICellController cell)
        {
            Cell = cell;
        }

        public ICellController Cell { get; private set; }
    }
}
