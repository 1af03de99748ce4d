/*
 * Builds a system grid whose scheme has a requested number of cells and fills it with channels
 * from alarm events. The panel decides which cell each event goes to, and any cell already there
 * is replaced. Initialization stores the grid and SetPanel applies it to the panel. AddChannel
 * asks the panel for the event's position, frees that position, then lets the base class create,
 * add and start the cell.
 */
using System;
using System.Linq;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.Alarm
{
    public class SurveillanceAlarmVm : BaseSurveillanceVm<ISurveillanceAlarmPanelController>, ISurveillanceAlarmVm
    {
        public IAlarmWindowVm AlarmWindowVm { get; set;}

        public void Initialization(int cellsCount)
        {
            var newSurvGrid = new clSurvGrid
                {
                    Guid = Guid.NewGuid(),
                    IsCreated = true,
                    IsEdited = false,
                    IsSystemGrid = true,
                    Scheme = GetSurveillanceScheme(cellsCount)
                };
            
            // Passing true skips RemoveAll, so cells already on the panel are not cleared first.
            // If no panel is set yet, the base only stores the grid.
            InitializationInternal(newSurvGrid, true);
        }

        public override void SetPanel(ISurveillanceAlarmPanelController panelController)
        {
            base.SetPanel(panelController);
            // Needed because InitializationInternal returns before touching the panel when it is
            // called before SetPanel.
            _panelController.ApplyGrid(SelectedSurveillance);
        }

        public void Clear()
        {
            _panelController.RemoveAll();
        }

        public ISurveillanceAlarmCellController AddChannel(clChannel channel, AlarmEventVm eventVm, bool isSelected = true)
        {
            if (_panelController == null)
                return null;

            int position = _panelController.GetCellPositionForEvent(eventVm);
            var cell = CellVms.FirstOrDefault(cell1 => cell1.Position == position);

            if (cell != null)
            {
                // The base RemoveCell does nothing without surveillance edit rights, and the
                // channel is still added afterwards.
                RemoveCell(cell);
            }

            return (ISurveillanceAlarmCellController)base.AddChannel(channel, position, isSelected);
        }

        private clGridScheme GetSurveillanceScheme(int cellsCount)
        {
            // First throws InvalidOperationException when no scheme has exactly cellsCount cells.
            return clGridScheme.GetSchemes().First(scheme => scheme.CellListLength == cellsCount);
        }

        protected override ISurveillanceCellController CreateCellVm(ISurveillanceAlarmPanelController panelController, clSurvCell survCell)
        {
            return new SurveillanceAlarmCellController(panelController, survCell);
        }
    }
}
