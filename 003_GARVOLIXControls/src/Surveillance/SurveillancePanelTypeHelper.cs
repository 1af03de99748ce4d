/*
 * Moves surveillance cells into an online panel. CreateCell wraps a cell's SurvCell in a new
 * controller tied to the destination panel's controller and grid, and AddCell can swap the
 * destination control for an empty panel before adding the cell to that controller.
 */
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.Controls.Surveillance.Online;
using System.Windows.Forms;
using System;
using System.Windows.Controls;
using RVG = GARVOLIX.Client.SurvGrid;

namespace GARVOLIX.Controls.Surveillance
{
    internal class SurveillancePanelTypeHelper
    {
        internal static ISurveillanceCellController CreateCell(ISurveillanceCellController cellVm, System.Windows.Forms.Control destControl, System.Windows.Forms.Control sourceControl)
        {
            var parentPanel = destControl.Parent;
            // The parent of destControl must be a SurveillanceOnlinePanelView, since the as cast
            // yields null for any other parent.
            SurveillanceOnlinePanelView onlinePanelView = parentPanel as SurveillanceOnlinePanelView;

            var surveillanceSurvCell = cellVm.SurvCell;
            var cellController = new SurveillanceOnlineCellController(onlinePanelView.Controller, surveillanceSurvCell);
            // Tags the cell with the destination grid's Guid.
            surveillanceSurvCell.GridGuid = onlinePanelView.Controller.Grid.Guid;
            return cellController;
        }

        public SurveillancePanelTypeHelper()
        {
        }

        internal static void AddCell(ISurveillanceCellController blendCellVm, System.Windows.Forms.Control destControl, bool replacingCellWithEmptyPanel = true)
        {
            var sop = destControl.Parent as SurveillanceOnlinePanelView;
            // The empty panel replaces destControl before the cell is added to the controller.
            if (replacingCellWithEmptyPanel)
                sop.ReplaceCellWithEmptyPanel(destControl, true);
            sop.Controller.AddCell(blendCellVm, true);
        }
    }
}
