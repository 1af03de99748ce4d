/*
 * Declares a chart controller that exposes its view, takes mouse movement as a double increment,
 * and updates the shown time interval.
 */
using System;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Base
{
    public interface IBaseChartController:IBaseController
    {
        IBaseChartView GetView();

        /// <summary>
        /// Raised with TimeChartMouseMoveEventsArgs, while MouseMove below takes only a plain
        /// increment.
        /// </summary>
        event EventHandler<TimeChartMouseMoveEventsArgs> OnMouseMove;

        /// <summary>
        /// Движение мыши
        /// </summary>
        void MouseMove( double increment );

        void UpdateShowedInterval (ITimeInterval timeInterval);
    }

}
