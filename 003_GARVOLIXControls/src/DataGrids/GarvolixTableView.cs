using DevExpress.Xpf.Grid;

namespace GARVOLIX.Controls.DataGrids
{
    /// <summary>
    /// The table view of the operator's grids. The views' XAML names it and their handlers cast
    /// the sender of ShowFilterPopup to it to reach the grid (VisibleRowCount).
    /// </summary>
    public class GarvolixTableView : TableView
    {
    }
}
