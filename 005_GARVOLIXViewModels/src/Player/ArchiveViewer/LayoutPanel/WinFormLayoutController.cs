/*
 * Applies a grid scheme to the attached layout view and keeps cell selection consistent across the
 * grid's cell controllers. ApplyLayout passes the scheme to the view if one is set, fills the
 * cells through DropCells, stores the scheme, then rewires each cell controller's OnSelectCell to
 * this class. When a cell reports a selection, the other cells are cleared (or every cell, when
 * sync is on) and OnCellFocused is raised with that cell.
 */
using System;
using DevExpress.Xpf.Mvvm.POCO;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.LayoutPanel
{
    [POCOViewModel]
    public class WinFormLayoutController : BaseLayoutController
    {
        private readonly IArchiveViewer _archiveViewer;

        /// <summary>
        /// Only the first view is kept: later calls do nothing while LayoutView is non-null, and a
        /// view that is not an ILayoutView makes the cast throw InvalidCastException.
        /// </summary>
        public override void SetControllerView(IView view)
        {
            if (LayoutView == null)
            {
                LayoutView = (ILayoutView) view;
            }
        }

        public override ILayoutView GetControllerView()
        {
            return LayoutView;
        }
        
        public override void ApplyLayout(clGridScheme gridScheme)
        {
            if (LayoutView != null)
            {
                LayoutView.ApplyLayout(gridScheme);
            }

            // Заполняем ячейки камер
            DropCells(gridScheme);

            CurrentGridScheme = gridScheme;

            // All handlers are removed before any are added, so repeated ApplyLayout calls leave
            // each controller subscribed once; only the first CellList.Count controllers are
            // resubscribed, e.g. a 4-cell scheme wires controllers 0 to 3.
            UnsubscribeCellControllers();
            SubscribeCellControllers(gridScheme.CellList.Count);
        }

        private void SubscribeCellControllers(int count)
        {
            for (var i = 0; i < count; i++)
            {
                ViewCellControllers[i].OnSelectCell += OnSelectCell;
            }
        }

        private void UnsubscribeCellControllers()
        {
            foreach (var cellController in ViewCellControllers)
            {
                cellController.OnSelectCell -= OnSelectCell;
            }
        }
        public override event EventHandler<CellFocusedEventArgs> OnCellFocused;
        private void OnSelectCell(object sender, System.EventArgs eventArgs)
        {
            var cellController = sender as ICellController;
            if (cellController == null)
            {
                return;
            }
            // With sync on, every controller is deselected, the sender included; otherwise only
            // those whose LayoutPosition differs from the sender's are cleared.
            if (IsSynchEnabled)
            {
                foreach (var controller in ViewCellControllers)
                {
                    controller.IsSelected = false;
                }
            }
            else
            {
                foreach (var controller in ViewCellControllers)
                {
                    if (cellController.LayoutPosition != controller.LayoutPosition)
                    {
                        controller.IsSelected = false;
                    }
                }
            }
            var handler = OnCellFocused;
            if (handler != null)
            {
                handler(this, new CellFocusedEventArgs(cellController));
            }
        }
    }
}
