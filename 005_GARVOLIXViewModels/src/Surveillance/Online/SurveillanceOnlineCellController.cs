/*
 * An online surveillance cell controller that adds nothing of its own. The constructor hands the
 * panel controller and the grid cell to the generic base, which is typed to the online panel and
 * the online cell view.
 */
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.ViewModels.Surveillance.Online
{
    /// <summary>
    /// Ячейка онлайн-наблюдения: живое видео канала со всеми командами базовой ячейки.
    /// </summary>
    public class SurveillanceOnlineCellController : BaseSurveillanceCellController<ISurveillanceOnlinePanelController, ISurveillanceOnlineCellView>, ISurveillanceOnlineCellController
    {
        public SurveillanceOnlineCellController(ISurveillanceOnlinePanelController panelController, clSurvCell survCell)
            : base(panelController, survCell)
        {
        }
    }
}
