using GARVOLIX.Client.SurvGrid;

namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Cell controllers for the saved cells of a grid being loaded.
    /// </summary>
    public abstract partial class BaseSurveillanceVm<TPanelController>
    {
        /// <summary>
        /// The concrete window makes the controller (CreateCellVm) for its own panel.
        /// </summary>
        private ISurveillanceCellController CreateController(clSurvCell survCell)
        {
            return CreateCellVm(_panelController, survCell);
        }
    }
}
